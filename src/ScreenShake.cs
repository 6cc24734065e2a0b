/*
 * Shakes this object's position when the player takes damage, if the screen shake setting is on. A
 * static reference to the enabled instance lets other code request a shake of any length and
 * strength through Shake.
 */
using DG.Tweening;
using UnityEngine;

namespace Archmage
{
    public class ScreenShake : MonoBehaviour
    {
        /// <summary>
        /// Holds the most recently enabled instance and is cleared when that instance is disabled.
        /// </summary>
        private static ScreenShake instance;

        void OnEnable()
        {
            Messenger.AddListener(Events.PlayerTookDamage, StartShakeSimple);
            instance = this;
        }

        void OnDisable()
        {
            Messenger.RemoveListener(Events.PlayerTookDamage, StartShakeSimple);
            instance = null;
        }

        void StartShakeSimple()
        {
            StartShake(1f, 1f);
        }

        void StartShake(float duration, float strength)
        {
            if (ApplicationMaster.Instance.Settings.doScreenShake)
            {
                // DOTween shake with vibrato 10 and randomness 90, no snapping, and fading out
                // over the duration.
                transform.DOShakePosition(duration, strength, 10, 90f, false, true);
            }
        }

        public static void Shake(float duration, float strength)
        {
            // Does nothing when no instance is enabled.
            if (instance == null)
                return;

            instance.StartShake(duration, strength);
        }
    }
}
