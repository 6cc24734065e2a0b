/*
 * Fades a CanvasGroup with the in-game hour along a cosine, fully opaque at hour 0, half at hour 6
 * and transparent at hour 12. Enabling sets the alpha at once and subscribes to PassHours,
 * disabling unsubscribes, and each PassHours event schedules one delayed fade per hour passed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class FadeBasedOnTimeOfDay : MonoBehaviour
    {
        CanvasGroup canvasGroup;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void OnEnable()
        {
            SetFadingWithoutAnimation();
            Messenger<float>.AddListener(Events.PassHours, StartFading);
        }

        private void OnDisable()
        {
            Messenger<float>.RemoveListener(Events.PassHours, StartFading);
        }

        private void StartFading(float hoursPassed)
        {
            float currentHour = Game.Instance.Now.Hour;
            float hourLength = Constants.mapTravelTime / hoursPassed;
            for (int i = 0; i < hoursPassed; i++)
            {
                // Targets run back from the current hour; a negative remainder such as hour 1
                // minus 2 gives the same cosine as hour 23. The delay shrinks as i grows, so the
                // current hour's fade starts last.
                float newAlpha = (Mathf.Cos((currentHour - i) % 24f / 24f * (2f * Mathf.PI)) + 1f) / 2f;
                StartCoroutine(SmootheFade(transform, newAlpha, hourLength, hourLength * (hoursPassed - i)));
            }
        }

        private void SetFadingWithoutAnimation()
        {
            float newAlpha = (Mathf.Cos(Game.Instance.Now.Hour % 24f / 24f * (2f * Mathf.PI)) + 1f) / 2f;
            canvasGroup.alpha = newAlpha;
        }

        IEnumerator SmootheFade(Transform bodyTransform, float alphaEnd, float seconds, float delay)
        {
            yield return new WaitForSeconds(delay);
            float alphaStart = canvasGroup.alpha;
            float t = 0.0f;
            while (t <= 1.0)
            {
                t += Time.deltaTime / seconds;
                canvasGroup.alpha = Mathf.Lerp(alphaStart, alphaEnd, Mathf.SmoothStep(0.0f, 1.0f, t));
                yield return null;
            }
        }
    }
}
