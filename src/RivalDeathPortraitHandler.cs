using Defiance;
using UnityEngine;
using UnityEngine.Playables;

namespace Archmage
{
    /// <summary>
    /// The most recently woken instance is reached through static methods, so one must have been
    /// through Awake before any of them is called.
    /// </summary>
    public class RivalDeathPortraitHandler : MonoBehaviour
    {
        [GetByTag("PlayableDirector")][SerializeField]
        public PlayableDirector playableDirector;

        [GetByTag("DeceasedIndicator")][SerializeField]
        public GameObject deceasedIndicatorGO;

        private static RivalDeathPortraitHandler _instance;
        
        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Sets the portraits to their final animation state.
        /// </summary>
        public static void SetFinalAnimationState()
        {
            _instance.playableDirector.gameObject.SetActive(true);
            _instance.deceasedIndicatorGO.gameObject.SetActive(true);
            _instance.playableDirector.Pause();
            // Jumping to the duration and calling Evaluate while paused shows the last frame of
            // the timeline without playing it.
            _instance.playableDirector.time = _instance.playableDirector.duration;
            _instance.playableDirector.Evaluate();
        }

        /// <summary>
        /// Plays the playable director on the portraits.
        /// </summary>
        public static void PlayDeathPortraitAnimation()
        {
            _instance.playableDirector.gameObject.SetActive(true);
            _instance.deceasedIndicatorGO.gameObject.SetActive(true);
            _instance.playableDirector.Play();
        }

        /// <summary>
        /// Resets the death portrait such that the next call of PlayDeathPortraitAnimation will work.
        /// </summary>
        public static void ResetPortrait()
        {
            _instance.playableDirector.gameObject.SetActive(false);
            _instance.deceasedIndicatorGO.gameObject.SetActive(false);

            _instance.playableDirector.Pause();
            // Rewinding to zero and evaluating restores the first frame, so the next Play begins
            // from the start.
            _instance.playableDirector.time = 0;
            _instance.playableDirector.Evaluate();
        }
    }
}
