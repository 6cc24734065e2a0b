/*
 * Shows one combat log line and then removes it. The owning log calls Initialize right after
 * instantiating the entry. Unity's Start then runs a coroutine that shows the text at full
 * opacity, waits timeUntilFade seconds and fades the alpha to zero over fadeTime. When the fade
 * ends, the entry tells the log and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Archmage {
    public class CombatLogEntryUI : MonoBehaviour
    {
        private string text;
        private float timeUntilFade;
        private float fadeTime;

        private CanvasGroup canvasGroup;
        private TMP_Text textObject;
        private CombatLogUI log;
        
        /// <summary>
        /// Start is deferred until after the frame in which the log calls Instantiate and then
        /// Initialize, so text and timings are already set when the coroutine reads them.
        /// </summary>
        void Start() {
            canvasGroup = GetComponent<CanvasGroup>();
            textObject = GetComponent<TMP_Text>();
            StartCoroutine(DisplayThenFade());
        }

        public void Initialize(string text, float timeUntilFade, float fadeTime, CombatLogUI log) {
            this.text = text;
            this.timeUntilFade = timeUntilFade;
            this.fadeTime = fadeTime;
            this.log = log;
        }

        public void FadeOutEarly() {
            StartCoroutine(FadeOut());
        }

        private IEnumerator DisplayThenFade() {
            textObject.text = text;
            canvasGroup.alpha = 1;
            yield return new WaitForSeconds(timeUntilFade);
            yield return FadeOut();
        }

        private IEnumerator FadeOut() {
            float timeFading = 0;
            // The alpha falls linearly with elapsed time; with fadeTime 1 and 0.25 s frames it
            // reads 0.75, 0.5, 0.25 and then 0.
            while(timeFading < fadeTime) {
                yield return null;
                timeFading += Time.deltaTime;
                canvasGroup.alpha = 1 - (timeFading / fadeTime);
            }

            // The alpha is set to 0 here because the loop's last step can pass fadeTime, and a
            // fadeTime of zero skips the loop entirely.
            canvasGroup.alpha = 0;
            log.OnRemoved(this);
            Destroy(gameObject);
        }
    }
}
