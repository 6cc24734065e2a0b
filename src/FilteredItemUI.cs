/*
 * One item-picker slot. It holds an item stack and icon, turns its highlight object on or off, and
 * raises itemPickedCallback with itself on a pointer click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace Archmage
{
    public class FilteredItemUI : MonoBehaviour, IPointerClickHandler
    {
        public ItemAggregate item;

        public event Action<FilteredItemUI> itemPickedCallback;

        public Image highlight;
        public Image icon;
        public HoverToolTip hoverToolTip;

        public void EnableHighlight()
        {
            this.highlight.gameObject.SetActive(true);
        }

        public void DisableHighlight()
        {
            this.highlight.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fires even for empty slots. With no subscriber, nothing happens.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            this.itemPickedCallback?.Invoke(this);
        }
    }
}
