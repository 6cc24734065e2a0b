/*
 * Shows one notification as a clickable icon with a tooltip. Setup binds the data, and Start plays
 * a slide-down the first time that notification is shown. A left click runs the notification's
 * callback and a right click removes it from the game.
 */
using Defiance;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class NotificationUI : MonoBehaviour, IPointerClickHandler
    {
        public Image icon;
        public HoverToolTip toolTip;
        public LayoutElement layoutElement;
        public CanvasGroup canvasGroup;

        Notification notification;

        void Start()
        {
			// Setup runs right after Instantiate and before Start, so notification is already set
			// here.
			if (notification.isNewNotification)
			{
				StartCoroutine(DropDown());
				notification.isNewNotification = false;
			}
			else
			{
				canvasGroup.alpha = 1f;
			}
		}


        public void Setup(Notification notification)
        {
            this.notification = notification;
            icon.sprite = Resources.Load<Sprite> (notification.defaultIconPath + notification.categoryIcon);

            // Passes the method rather than a string, so the relative time is worked out whenever
            // the tooltip asks for its text.
            toolTip.helpTextCallback = notification.GetToolTipText;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                notification.OnClickCallback?.Invoke();
            }

            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Game.Instance.RemoveNotification (notification);
            }
        }

		IEnumerator DropDown()
		{
			// Waits one frame so the layout has placed the element before its resting position is
			// read.
			yield return null;

			var newPosition = transform.position + new Vector3(0f, 300f, 0f);
			var normalPosition = transform.position;
			canvasGroup.alpha = 1f;
			// Takes the element out of layout during the tween so the layout group does not move
			// it. TweenCallback puts it back when the tween completes.
			layoutElement.ignoreLayout = true;
			transform.position = newPosition;
			transform.DOMove(normalPosition, 0.5f).OnComplete(TweenCallback);
		}

		public void TweenCallback()
		{
			layoutElement.ignoreLayout = false;
		}
	}
}
