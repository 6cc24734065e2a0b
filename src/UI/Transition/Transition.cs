/*
 * Provides screen transitions that block player actions while they play. TransitionIn disables UI
 * elements tagged PlayerAction, then plays the subclass's in-animation. TransitionOut plays the
 * out-animation, destroys the transition object and re-enables those elements, so each
 * TransitionIn needs a matching TransitionOut. The colour fade tweens a canvas group's alpha from
 * 0 to 1 and back, taking half a second each way.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;
using DG.Tweening;
using Defiance;

namespace Archmage.UI.Transition
{
    public static class Transition
    {
        public static string FadeInOutBlack = "FadeInOutBlack";
        public static string FadeInOutInn = "FadeInOutInn";
        public static string FadeInOutStables = "FadeInOutStables";
        public static string FadeInOutHealer = "FadeInOutHealer";
    }

    public abstract class TransitionBase : MonoBehaviour
    {
        protected const float TransitionDuration = 0.5f;
        public abstract void TransitionInSkip();
        protected abstract Task TransitionInInternal();
        protected abstract Task TransitionOutInternal();

        internal async Task TransitionIn()
        {
            UIElementManager.DisableAllWithTag(UIElementTag.PlayerAction);
            await TransitionInInternal();
            // Adds a 10 ms wait after the in-animation before the awaiting caller continues.
            await Task.Delay(10);
        }

        public async Task TransitionOut()
        {
            await TransitionOutInternal();
            // Unity defers Destroy to the end of the frame, so the re-enable below still runs.
            Destroy(gameObject);
            UIElementManager.EnableAllWithTag(UIElementTag.PlayerAction);
        }
    }

    public class TransitionFadeInOutColor : TransitionBase
    {
        [GetByTag("CanvasGroup"), SerializeField] private CanvasGroup canvasGroup;
        private const Ease easeType = Ease.OutCubic;
        Tweener tween;

        void Awake()
        {
            canvasGroup.alpha = 0f;
        }

        protected override async Task TransitionInInternal()
        {
            tween = canvasGroup.DOFade(1, TransitionDuration).SetEase(easeType);
            await tween.AsyncWaitForCompletion();
        }

        public override void TransitionInSkip()
        {
            // Completing the in-tween jumps alpha to 1 and ends it, so an awaiting TransitionIn
            // resumes. Before the fade starts or after it finishes, this does nothing.
            if (tween != null && !tween.IsComplete())
                tween.Complete();
        }

        protected override async Task TransitionOutInternal()
        {
            // The out-fade is not kept in tween, so TransitionInSkip cannot shorten it.
            await canvasGroup.DOFade(0, TransitionDuration).SetEase(easeType).AsyncWaitForCompletion();
        }
    }

}
