/*
 * Handles one filter button in the trade window. Init wires its click to the supplied action and
 * subscribes to the controller's filterSelected event, so the highlight follows whichever filter
 * is chosen. DiscardController removes that subscription again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
    public class NPCMenuFilterButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public NPCMenuFilter filter;
        public Grouping grouping;
        public Button button;
        public Image icon;
        public Image highlight;

        private ITradeFilterController controller;

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            string tooltipText = filter.ToSpacedString(' ');

            // A filter whose name yields blank text shows no tooltip.
            if (string.IsNullOrWhiteSpace(tooltipText))
            {
                return;
            }

            Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(tooltipText));
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            Messenger.Broadcast(Events.HideTooltip);
        }

        public void Init(ITradeFilterController controller,
            NPCMenuFilter filter,
            Grouping grouping,
            Action<NPCMenuFilter> action,
            Sprite sprite = null)
        {
            button = GetComponent<Button>();
            icon = gameObject.GetChildByCustomTags<Image>("Filter Icon");
            highlight = gameObject.GetChildByCustomTags<Image>("Filter Highlight");
            this.controller = controller;
            controller.filterSelected += FilterSelected;
            this.filter = filter;
            this.grouping = grouping;

            // The lambda captures the filter argument, so a click reports the filter passed to
            // Init even if the public field changes later.
            button.onClick.AddListener(() =>
           {
               action(filter);
           });

            if (sprite != null)
            {
                icon.sprite = sprite;
            }
        }

        public void DiscardController()
        {
            if (controller != null)
            {
                controller.filterSelected -= FilterSelected;
            }
        }

        private void FilterSelected(NPCMenuFilter filter, Grouping grouping)
        {
            // A selection in another grouping is ignored, so a Category button keeps its highlight
            // when a Market filter is picked. Within the same grouping, only the matching button
            // stays highlighted.
            if (this.grouping == grouping)
            {
                highlight.gameObject.SetActive(this.filter == filter);
            }
        }

        public enum Grouping
        {
            Category,
            Market
        }
    }
}
