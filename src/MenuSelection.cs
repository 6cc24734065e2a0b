/*
 * Represents one clickable menu entry that can be linked to MenuManager or MenuManagerEncounter.
 * Pointer enter/exit and event-system select/deselect share the same hover handlers, so mouse,
 * keyboard and gamepad focus look the same. Pointer click and submit both go to Submit, which
 * forwards this entry's id to whichever manager is linked. setInteractable chooses the colours
 * once, based on the linked manager, and every hover change reapplies them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Defiance;

namespace Archmage
{
	public class MenuSelection : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IDeselectHandler, ISelectHandler, ISubmitHandler
	{
		public TextMeshProUGUI nameText;
		public Image selectionImage;
		public GameObject lastButton;
		public GameObject nextButton;

		public MenuManager menuManager;
		public MenuManagerEncounter encounterMenuManager;
		public object payload;

		/// <summary>
		/// Set by setInteractable and applied by updateTextColor; Start applies the unselected
		/// colour on the first frame.
		/// </summary>
		private Color unselectedColor;
		private Color selectedColor;

		private string contentText = "";
		private string id;
		private bool interactable = true;
		public bool isAnimatingSize = true;

		void Start()
		{
			updateTextColor(false);
		}

		public void Select()
		{
			// Setting the event system's selection makes Unity send OnDeselect to the previously
			// selected object and OnSelect to this one, and those drive the highlight.
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
		public void OnSelect(BaseEventData eventData)
		{
			HoverOverSelection();
		}

		public void OnDeselect(BaseEventData eventData)
		{
			UnSelected();
		}

		public void OnSubmit(BaseEventData eventData)
		{
			Submit();
		}

		public void linkToMenuManager(MenuManager mm)
		{
			menuManager = mm;
		}

		public void linkToMenuManager(MenuManagerEncounter mm)
		{
			encounterMenuManager = mm;
		}

		public void Initialize(string name, string content, string _id, object payload, bool interactable)
		{
			SetName(name);
			SetContent(content);
			id = _id;
			SetPayload(payload);
			setInteractable(interactable);
		}

		public void SetName(string name)
		{
			if (nameText)
			{
				nameText.text = name;
			}
		}

		public void SetContent(string content)
		{
			contentText = content;
		}

		public void SetSelectionImage(string spritePath)
		{
			selectionImage.enabled = true;
			selectionImage.sprite = Resources.Load<Sprite>(spritePath);
		}

		public void SetPayload(object payload)
		{
			this.payload = payload;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Submit();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			HoverOverSelection();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			UnSelected();
		}

		public void Submit()
		{
			// Non-interactable entries ignore clicks and submits without playing a sound. If both
			// managers are linked, both receive the id.
			if (interactable)
			{
				MasterAudioObjectController.PlaySound("ClickAHard");

				if (menuManager != null)
				{
					menuManager.OnClick(id);
				}

				if (encounterMenuManager != null)
				{
					encounterMenuManager.OnClick(id);
				}
			}
		}

		private void HoverOverSelection()
		{
			Messenger.Broadcast(Events.MenuItemHoveredOver);
			Messenger<object>.Broadcast(Events.MenuItemHandleHoverOver, payload);

			// An entry with empty content actively hides the panel, so a tooltip from an earlier
			// entry doesn't stay visible.
			if (contentText != "")
			{
				if (menuManager != null)
				{
					menuManager.DisplayTooltip(contentText);
				}

				if (encounterMenuManager != null)
				{
					encounterMenuManager.DisplayContent(contentText);
				}
			}
			else
			{
				if (menuManager != null)
				{
					menuManager.HideContentPanel();
				}

				if (encounterMenuManager != null)
				{
					encounterMenuManager.HideContentPanel();
				}
			}

			updateTextColor(true);
		}

		private void UnSelected()
		{
			// Broadcasts the payload on unhover, pairing with the MenuItemHandleHoverOver
			// broadcast made on hover.
			Messenger<object>.Broadcast(Events.MenuItemHandleUnselect, payload);
			updateTextColor(false);

			if (menuManager != null)
			{
				menuManager.HideContentPanel();
			}

			if (encounterMenuManager != null)
			{
				encounterMenuManager.HideContentPanel();
			}
		}

		private void updateTextColor(bool isActive)
		{
			// Without nameText the error is logged and neither colour nor scale changes.
			if (nameText == null)
			{
				DLogger.Error((int)ArchmageError.Unity_GameObjectNotFound, $"Couldn't update text color because nameText was null on {gameObject.GetHierarchyAsString()}.", ErrorSeverity.Low, ProcessTag.UI);
				return;
			}

			if (isActive)
			{
				nameText.color = selectedColor;
			}
			else
			{
				nameText.color = unselectedColor;
			}

			// The label tweens to 110% in 0.1 s on highlight and back to 100% on unhighlight; the
			// encounter manager turns this off.
			if (isAnimatingSize)
			{
				if (isActive)
				{
					nameText.rectTransform.DOScale(1.1f, .1f);
				}
				else
				{
					nameText.rectTransform.DOScale(1f, .1f);
				}
			}
		}

		public void setInteractable(bool isInteractable)
		{
			Color disabledMenuNameColor = new Color32(94, 87, 75, 255);

			Color menuSelectedTextColor = new Color32(232, 200, 149, 255);
			// When the linked MenuManager asks for it, the highlight-less colour becomes the
			// label's current colour, which is whatever the prefab set.
			if (menuManager != null && menuManager.GetSelectedColorFromPrefab && nameText != null)
			{
				menuSelectedTextColor = nameText.color;
			}

			Color menuSubTextColor = Color.red;

			// Encounter entries use their own parsed colours and return early, whether or not
			// nameText exists. A disabled entry uses one colour for both states, so hovering it
			// changes nothing visible.
			if (encounterMenuManager != null)
			{
				ColorUtility.TryParseHtmlString("#392723", out Color mainColor);
				ColorUtility.TryParseHtmlString("#544c40", out Color disabledColor);
				ColorUtility.TryParseHtmlString("#316370", out Color _menuSubTextColor);

				if (isInteractable)
				{
					unselectedColor = mainColor;
					selectedColor = _menuSubTextColor;
					interactable = true;
				}
				else
				{
					unselectedColor = disabledColor;
					selectedColor = disabledColor;
					interactable = false;
				}

				return;
			}

			// For other managers nothing changes when nameText is missing, so interactable keeps
			// its previous value, which is true by default.
			if (nameText)
			{
				if (isInteractable)
				{
					unselectedColor = menuSelectedTextColor;
					selectedColor = Color.white;
					interactable = true;
				}
				else
				{
					unselectedColor = disabledMenuNameColor;
					selectedColor = menuSubTextColor;
					interactable = false;
				}
			}
		}
	}
}
