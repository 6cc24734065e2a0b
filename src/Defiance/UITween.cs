/*
 * Plays an entrance animation on a UI element with DOTween. The RectTransform slides from the
 * configured position to its current anchored position, and an optional CanvasGroup fades from 0
 * to 1 at the same time. Play returns a task that completes when the sequence finishes.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

namespace Defiance
{
    public class UITween : MonoBehaviour
    {
        [Tooltip("Plays the animation when this component starts up.")]
        public bool playOnStart;

        [Header("Position")]
        public float positionTime;
        [Tooltip("The animation will END wherever you put your gameobject. This is the X,Y you want it to start the tween from.")]
        public Vector2 position;
        public Ease positionEase;

        [Header("Fade")]
        public float fadeTime;
        public Ease fadeEase;
        public CanvasGroup fadeGroup;

        private void Start()
        {
            // The returned task is not awaited here, so Start does not wait for the animation.
            if (playOnStart)
                Play();
        }

        public async Task Play()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            Sequence tween = DOTween.Sequence();

            // From() makes the inspector value the start point and the element's current position
            // the end. Inserting at time 0 makes the slide and the fade run in parallel.
            tween.Insert(0.0f,
                rectTransform.DOAnchorPos(position, positionTime).From().SetEase(positionEase));

            if (fadeGroup != null && fadeTime > 0.0f)
            {
                // Alpha is forced to 0 first so the element starts invisible. Without a fade,
                // alpha is left unchanged.
                fadeGroup.alpha = 0.0f;
                tween.Insert(0.0f,
                    fadeGroup.DOFade(1.0f, fadeTime).SetEase(fadeEase));
            }
            
            // A new completion source each call; each tween completes its own source, so replaying
            // before the last tween ends still lets the earlier await finish.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            tween.OnComplete(() => tcs.TrySetResult(true));
            tween.Play();
            await tcs.Task;
        }
    }
}
