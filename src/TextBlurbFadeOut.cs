/*
 * Fades a TextMeshPro label toward a target alpha while shrinking it, then destroys its GameObject
 * once the tween completes; until then other code can ask whether the fade is far enough along to
 * be replaced.
 */
using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Archmage
{
    public class TextBlurbFadeOut : MonoBehaviour
    {
        [Design]
        private int ReplaceableThresholdPercent = 50;

        [Tooltip("Duration in seconds it takes to completely fade out."), SerializeField]
        private float duration = 5;
        [Tooltip("The final alpha we're trying to hit."), SerializeField]
        private float targetAlpha;
        [Tooltip("The final scale we're shrinking the gameobject down to. Applies to both X and Y."), SerializeField]
        private float targetScale = 0.1f;

        private Sequence sequence;

        private void Start()
        {
            Fade();
        }

        private async void Fade()
        {
            sequence = DOTween.Sequence();
            // All three tweens are inserted at time 0, so the fade and both scale axes run in
            // parallel over the same duration.
            sequence.Insert(0, GetComponent<TextMeshProUGUI>().DOFade(targetAlpha, duration));
            sequence.Insert(0, GetComponent<RectTransform>().DOScaleX(targetScale, duration));
            sequence.Insert(0, GetComponent<RectTransform>().DOScaleY(targetScale, duration));
            await sequence.AsyncWaitForCompletion();
            Destroy(gameObject);
        }

        public bool CanBeReplaced()
        {
            float percent = ReplaceableThresholdPercent.ToPercent();
            // A null sequence, as before Start has run Fade, counts as replaceable; otherwise the
            // elapsed fraction including loops is checked with Between against the threshold
            // converted by ToPercent.
            return sequence?.ElapsedPercentage(true).Between(percent, 1f) ?? true;
        }
    }
}
