/*
 * Relays pointer enter, exit and drop events, tagged with this input's id, to every UIWindow above
 * it. It also gives those windows helpers to read and write the first image, text or fill bar
 * among its children. OnEnable collects the parent windows, so events only reach windows found at
 * that moment. Dropping an item button forwards its item to the windows and destroys the dragged
 * button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage {
public class UIInput : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// Passed with each event so a window can tell which of its inputs fired.
    /// </summary>
    public int id;
    
    private List<UIWindow>  parentUIs;
    
    private void OnEnable() {
        // Rebuilt on each enable; the true argument includes inactive windows, and the search also
        // covers this object itself.
        parentUIs = new List<UIWindow>();
        
        Component[] components = gameObject.GetComponentsInParent(typeof(UIWindow),true);
        foreach (var component in components) {
            parentUIs.Add((UIWindow) component);
        }
    }

    public void OnPointerEnter(PointerEventData pointerEventData) {
        foreach (var parentUI in parentUIs) {
            parentUI.OnChildEnter(id, pointerEventData);    
        }
    }

    public void OnPointerExit(PointerEventData pointerEventData) {
        foreach (var parentUI in parentUIs) {
            parentUI.OnChildExit(id, pointerEventData);    
        }
    }

    public void UpdateImage(string image) {
        // Takes the first Image in the hierarchy, inactive ones included.
        Image imageUI = GetComponentInChildren<Image>(true);
        if (imageUI == null) {
            return;
        }

        // A null name clears the sprite instead of looking up an icon.
        if (image == null) {
            imageUI.sprite = null;
        } else {
            imageUI.sprite = SpriteCache.GetIcon(image);
        }
    }
    
    public Image GetImage() {
        return GetComponentInChildren<Image>(true);
    }

    public void UpdateText(string text) {
        // Input text
        TMP_InputField inputField = GetComponentInChildren<TMP_InputField>(true);
        if (inputField != null) {
            // Null becomes an empty string in both the input field and the plain text.
            if (text == null) {
                inputField.text = "";
            } else {
                inputField.text = text;
            }
        }
        
        // Text
        TMP_Text textUI = GetComponentInChildren<TMP_Text>(true);
        if (textUI != null) {
            if (text == null) {
                textUI.text = "";
            } else {
                textUI.text = text;
            }
        }
    }
    
    public void UpdateTextColor(Color color) {
        // Input text
        TMP_InputField inputField = GetComponentInChildren<TMP_InputField>(true);
        if (inputField != null) {
            inputField.textComponent.color = color;
        }
        
        // Text
        TMP_Text textUI = GetComponentInChildren<TMP_Text>(true);
        if (textUI != null) {
            textUI.color = color;
        }
    }

    public string GetText() {
        // Input text
        TMP_InputField inputField = GetComponentInChildren<TMP_InputField>(true);
        // An input field wins over plain text; with neither, an empty string comes back.
        if (inputField != null) {
            return inputField.text;
        }
        
        // Text
        TMP_Text textUI = GetComponentInChildren<TMP_Text>(true);
        if (textUI != null) {
            return textUI.text;
        }

        return "";
    }

    public void UpdateFillBar(float value, Color? color = null) {
        Image[] imageUIs = GetComponentsInChildren<Image>(true);
        foreach (var imageUI in imageUIs) {
            // Every filled-type image gets the fill, and gets the tint only when a color is
            // passed.
            if (imageUI.type == Image.Type.Filled) {
                if (color.HasValue) {
                    imageUI.color = color.Value;
                }
                
                imageUI.fillAmount = value;
            }
        }
    }

    public float GetFillBar() {
        Image[] imageUIs = GetComponentsInChildren<Image>(true);
        foreach (var filledUI in imageUIs) {
            // Reads the first filled image; failing that, the first image of any type, and 0 when
            // there is no image.
            if (filledUI.type == Image.Type.Filled) {
                return filledUI.fillAmount;
            }
        }

        Image imageUI = GetComponentInChildren<Image>(true);
        if (imageUI == null) {
            return 0;
        }

        return imageUI.fillAmount;
    }

    public void OnDrop(PointerEventData pointerEventData) {
        // Only a drag whose current UIButton target is an ItemButton counts; other targets are
        // ignored.
        if (UIButton.CurrentTarget == null) {
            return;
        }
        
        ItemButton itemButton = UIButton.CurrentTarget as ItemButton;
        if (itemButton != null) {
            foreach (var parentUI in parentUIs) {
                parentUI.OnChildDrop(id, itemButton.ReferenceItem);    
            }
            
            // The dragged button is destroyed after all windows have been told.
            Destroy(itemButton.gameObject);
        }
    }
}
}
