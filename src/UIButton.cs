/*
 * Base for clickable and optionally draggable buttons. Enabled state combines an external flag,
 * set by EnableInternal and DisableInternal, with the subclass's IsEnabledInternal.
 * UpdateVisualDisplay greys the image to match, on payload changes and on each UpdateUIButtonState
 * broadcast. Pointer clicks become an InputEventType and go to virtual handlers, whose result
 * broadcasts Click when true or PlayerActionDenied when false. Drags run only when IsDraggable is
 * true; a clone moves in the overlay as the static CurrentTarget and is cleared when the drag
 * ends.
 */
using Archmage.UI;
using Defiance;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class UIButton : BaseUIElement, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum InputEventType
        {
            Ignore = 0,
            Primary = 1,
            DoublePrimary = 2,
            Secondary = 3,
        }

        /// <summary>
        /// Shared by all buttons, so only one drag target exists at a time. OnEndDrag sets it back
        /// to null.
        /// </summary>
        public static UIButton CurrentTarget;

        public object payload;
        public UIButton lastButton;
        public UIButton nextButton;
        public Image image;
        public Image highlight;
        public Image BackgroundImage;
        public bool isClone;

        Transform startParent;
        Transform moveParent;
        Vector3 startPosition;
        /// <summary>
        /// Set only by the EnableInternal and DisableInternal overrides. It starts true, so a
        /// button is enabled until something disables it.
        /// </summary>
        bool isEnabledByVECA = true;

        public event Action OnLeftClick;
        public event Action<UIButton> OnDragStart;
        public event Action<UIButton> OnDragEnd;

        protected virtual bool IsDraggable()
        {
            return false;
        }

        public bool IsEnabled
        {
            get
            {
                // The external flag wins. After DisableInternal the button is disabled whatever
                // IsEnabledInternal returns.
                if (!isEnabledByVECA)
                {
                    return false;
                }
                return IsEnabledInternal();
            }
        }

        /// <summary>
        /// An empty string by default; the subclasses shown return a resource path for their button
        /// prefab.
        /// </summary>
        public virtual string Prefab => "";

        void OnEnable()
        {
            Messenger.AddListener(Events.UpdateUIButtonState, UpdateVisualDisplay);
        }

        void OnDisable()
        {
            Messenger.RemoveListener(Events.UpdateUIButtonState, UpdateVisualDisplay);
        }

        public void SetPayload(object payload)
        {
            this.payload = payload;
            UpdateVisualDisplay();
        }

        public void UpdateVisualDisplay()
        {
            if (IsEnabled)
            {
                image.color = Constants.defaultButtonColor;
            }
            else
            {
                image.color = Constants.grayedOutButtonColor;
            }
            // The subclass hook runs after the base colour is set, so it can change the colour
            // again.
            UpdateVisualDisplayInternal();
        }

        protected virtual bool IsEnabledInternal()
        {
            return true;
        }

        protected virtual void UpdateVisualDisplayInternal()
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            InputEventType eventType = InputEventType.Ignore;
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                eventType = InputEventType.Primary;
                // A left click with a count of one is Primary, and with a higher count it is
                // DoublePrimary. A double click therefore delivers Primary first, then
                // DoublePrimary.
                if (eventData.clickCount > 1)
                {
                    eventType = InputEventType.DoublePrimary;
                }
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                eventType = InputEventType.Secondary;
            }
            // Any other button stays Ignore and is dropped at the top of RunClickEventType.
            RunClickEventType(eventType, eventData.dragging);
        }

        public virtual void RunClickEventType(InputEventType actionType, bool dragging = false)
        {
            if (actionType == InputEventType.Ignore)
            {
                return;
            }
            // A click that arrives while dragging is dropped, so releasing a drag does not also
            // press the button.
            if (dragging)
            {
                return;
            }
            if (!IsEnabled)
            {
                return;
            }

            bool? handled = null;
            if (actionType == InputEventType.Primary)
            {
                // OnLeftClick fires before OnClickedLeft and whatever it returns. It does not fire
                // for double or right clicks.
                OnLeftClick?.Invoke();
                handled = OnClickedLeft();
            }
            else if (actionType == InputEventType.Secondary)
            {
                handled = OnClickedRight();
            }
            else if (actionType == InputEventType.DoublePrimary)
            {
                handled = OnDoubleClickedLeft();
            }

            // The three base handlers all return false, so a subclass that does not override one
            // gets PlayerActionDenied for that input.
            if (handled == true)
            {
                Messenger.Broadcast(Events.Click);
                return;
            }
            if (handled == false)
            {
                Messenger.Broadcast(Events.PlayerActionDenied);
            }
        }

        public virtual bool OnClickedLeft()
        {
            return false;
        }

        public virtual bool OnClickedRight()
        {
            return false;
        }

        public virtual bool OnDoubleClickedLeft()
        {
            return false;
        }

        public virtual string GetTooltip()
        {
            return "";
        }

        public virtual string GetTargetPattern()
        {
            return "";
        }

        protected override void RemoveHookups()
        {
            if (CurrentTarget != null)
            {
                Destroy(CurrentTarget);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsDraggable())
            {
                return;
            }

            // Dragging a clone moves it directly. Dragging an original makes a clone and moves
            // that, so the original stays in its slot.
            if (isClone)
            {
                CurrentTarget = this;
            }
            else
            {
                CurrentTarget = Clone();
            }

            startPosition = transform.position;
            startParent = transform.parent;
            moveParent = WindowContainerOverlay.Get();

            // Raycasts are turned off so pointer events reach whatever lies under the dragged
            // copy. The prefab must carry a CanvasGroup for this line.
            CurrentTarget.GetComponent<CanvasGroup>().blocksRaycasts = false;
            CurrentTarget.transform.SetParent(moveParent);
            CurrentTarget.transform.localScale = Vector3.one;
            // The dragged copy is forced to 40 by 40 in the overlay, whatever its size in the
            // slot.
            CurrentTarget.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
            OnDragStart?.Invoke(this);
        }

        public UIButton Clone()
        {
            UIButton clone = Instantiate(gameObject).GetComponent<UIButton>();
            clone.isClone = true;
            // SetPayload also refreshes the clone's colour for its own enabled state.
            clone.SetPayload(payload);
            clone.BackgroundImage.enabled = false;
            return clone;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsDraggable())
            {
                return;
            }
            CurrentTarget.transform.position = Input.mousePosition;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // OnDragEnd fires before any check and even for buttons that are not draggable, since
            // this method does not test IsDraggable.
            OnDragEnd?.Invoke(this);
            if (CurrentTarget == null)
            {
                return;
            }
            // If the target has been re-parented away from the overlay, for example by a drop
            // handler, it is left where it is.
            if (CurrentTarget.transform.parent != moveParent)
            {
                return;
            }

            // A clone still in the overlay is destroyed. A non-clone target goes back under
            // startParent at local zero with raycasts restored.
            if (CurrentTarget.isClone)
            {
                Destroy(CurrentTarget.gameObject);
            }
            else
            {
                CurrentTarget.transform.SetParent(startParent);
                CurrentTarget.transform.localPosition = Vector2.zero;
                CurrentTarget.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            CurrentTarget = null;
        }

        protected override void EnableInternal()
        {
            isEnabledByVECA = true;
            // This sets plain white or grey, while UpdateVisualDisplay uses the Constants colours;
            // whichever runs last decides what is shown.
            image.color = Color.white;
        }

        protected override void DisableInternal()
        {
            isEnabledByVECA = false;
            image.color = Color.gray;
        }

        protected override void SetupInternal()
        {
        }
    }
}
