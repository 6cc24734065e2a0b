/*
 * Forwards a pointer release on its object to HUDController's click handler, along with its string
 * value, itself and an arbitrary payload. Callers use OnBusy and OnUnBusy to toggle the sibling
 * Button's interactivity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Archmage
{
    public class ButtonHelper : MonoBehaviour, IPointerUpHandler
    {
        public object payload;
        public string value;
        public ButtonCommand command;

        public float hoverTime = 0.5f;

        Button button;

        void Awake()
        {
            button = GetComponent<Button>();
        }
        
        /// <summary>
        /// Pointer-up events arrive independently of Button.interactable, so this still fires while
        /// OnBusy has disabled the button.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            HUDController.Instance.ClickHandler(value, this, payload);
        }

        public void OnBusy()
        {
            // The check skips objects that have no Button component.
            if (button)
            {
                button.interactable = false;
            }
        }

        public void OnUnBusy()
        {
            if (button)
            {
                button.interactable = true;
            }
        }
    }
}
