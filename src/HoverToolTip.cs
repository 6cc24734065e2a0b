using Defiance;
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace Archmage
{
    /// <summary>
    /// Shows a tooltip while the pointer, or a 3D collider named "Cursor", is over this object.
    /// </summary>
    public class HoverToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public string helpText = "UNSET";
        public Func<string> helpTextCallback;
        public ToolTipData tooltipData;

        // This bool fixes an issue with hover tool tips getting orphaned, like if they
        // are shown and then the object the is attached to is hidden. Then the tooltip
        // does not tip, and is stuck displaying until you hover over some other object with 
        // a hover tool tip. With this, the tooltip always disables itself when its object is hidden
        // and only shows itself if it is focused.
        private bool isFocused;

        void OnEnable()
        {
            Messenger.AddListener(Events.UpdateTooltip, this.Refresh);
        }

        void OnDisable()
        {
            Messenger.RemoveListener(Events.UpdateTooltip, this.Refresh);
            ExitTooltip();
        }

        void OnDestroy()
        {
            ExitTooltip();
        }
        void OnTriggerEnter(Collider other)
        {
            if (other.name != "Cursor")
            {
                return;
            }
            ShowToolTip();
        }

       void OnTriggerExit(Collider other)
        {
            if (other.name != "Cursor")
            {
                return;
            }
            ExitTooltip();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.OnPointerEnter();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.OnPointerExit();
        }

        public void OnPointerEnter()
        {
            this.ShowToolTip();
        }

        public void OnPointerExit()
        {
            this.ExitTooltip();
        }

        private void Refresh()
        {
            if (!this.isFocused)
            {
                return;
            }
            ShowToolTip();
        }

        private void ShowToolTip()
        {
            // There is nothing to show only when the text is empty and neither a callback nor data
            // is set.
            if (helpText.IsEmpty() && helpTextCallback == null && tooltipData == null)
            {
                return;
            }
            ToolTipData data;
            if (tooltipData == null)
            {
                // The tooltip data object is shared when it is supplied, so the content assigned
                // below overwrites its content field.
                data = new ToolTipData("NA");
                data.content = helpText;
            }
            else
            {
                data = tooltipData;
            }

            // A UIButton's own tooltip takes precedence over the callback. If that tooltip is
            // null, nothing is shown.
            var button = this.gameObject.GetComponent<UIButton>();
            if (button != null)
            {
                data.content = button.GetTooltip();
                if (data.content == null)
                {
                    return;
                }
            }
            else if(helpTextCallback != null)
            {
                data.content = helpTextCallback();
            }

            // isFocused is set only once the tooltip is actually broadcast, so Refresh and Exit
            // act only on a shown tooltip.
            this.isFocused = true;
            Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, data);
        }

        private void ExitTooltip()
        {
            // The hide message is sent only by the tooltip that is showing, so other objects'
            // tooltips are not closed.
            if (!this.isFocused)
            {
                return;
            }
            this.isFocused = false;
            Messenger.Broadcast(Events.HideTooltip);

        }
    }
}
