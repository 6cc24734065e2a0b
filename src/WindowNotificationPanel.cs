/*
 * Shows one timed notice at a time through a static instance registered while the panel is
 * enabled. AddNotice derives the display time from HowLongToRead. AddNoticeTimed drops the notice
 * when there is no panel, the game has not started, or the text is empty. Otherwise it shows the
 * text and schedules FadeOut, cancelling any pending one so that a new notice restarts the timer.
 */
using System;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage {

    public class WindowNotificationPanel : MonoBehaviour {

        private static WindowNotificationPanel instance;

        [GetByTag("CanvasGroup"), SerializeField] private CanvasGroup canvasGroup;

        [GetByTag("NotificationText"), SerializeField] private TextMeshProUGUI notificationText;

        [GetByTag("Animator"), SerializeField] private Animator animator;

        //--------------------------------------------------

        void OnEnable() {
            instance = this;
        }

        private void OnDisable() {
            instance = null;
        }

        //Make sure windows are cleared if fade animation/other timing issues kept them transparent, but non-empty
        private void Update() {
            // FadeOut empties the text, so an empty text is treated as hidden and alpha is forced
            // to 0 every frame.
            if(notificationText.text == string.Empty) {
                this.canvasGroup.alpha = 0;
                this.animator.StopPlayback();
                this.animator.SetBool("Visible", false);
            }
        }

        //--Public ------------------------------------------

        public static void AddNotice(string noticeText, bool isBlocking = true) {
            float fadeTime = ApplicationMaster.Instance.HowLongToRead(noticeText);
            AddNoticeTimed(noticeText,fadeTime);
        }

        public static void AddNoticeTimed(string noticeText, float fadeTime) {
            if(instance == null) {
                return;
            }
            if (Game.Instance.hasGameStarted == false) {
                return;
            }
            if (noticeText.IsEmpty()) {
                return;
            }
            
            try {
                instance.notificationText.text = noticeText;
                // FadeOut is invoked by name, so renaming that method silently stops notices from
                // hiding.
                if(instance.IsInvoking("FadeOut")) {
                    instance.CancelInvoke("FadeOut");
                }
                instance.animator.SetBool("Visible", true);
                instance.Invoke("FadeOut", fadeTime);
            } catch (Exception e) {
                Debug.LogError("error adding notification" + e);;
            }
            // Logged even when showing the notice threw.
            LoggerEx.Log(noticeText);
            
        }

        //--Private -----------------------------------------

        private void FadeOut() {
            animator.SetBool("Visible", false);
            notificationText.text = "";
        }
    }
}
