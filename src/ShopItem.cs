/*
 * Shop entry that toggles selection when clicked, announces the click to listeners, and switches
 * its background between the selected and normal colors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class ShopItem : MonoBehaviour, IPointerClickHandler
    {
        public Color selectedColor;
        public Color normalColor;
        public bool selected;

        Image background;

        /// <summary>
        /// normalColor is taken from the Image when Start runs, so whatever value was set in the
        /// inspector is replaced.
        /// </summary>
        public void Start()
        {
            background = GetComponent<Image>();
            normalColor = background.color;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("on pointer click");
            // The broadcast happens after the toggle, so listeners see the new selected state.
            selected = !selected;
            Messenger<ShopItem>.Broadcast(Events.ShopItemSelected, this);
            Refresh();
        }

        public void Refresh()
        {
            if (selected)
            {
                background.color = selectedColor;
                return;
            }

            background.color = normalColor;
        }
    }
}
