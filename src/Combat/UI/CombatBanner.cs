/*
 * Shows a short text banner that fades in with a scale punch, stays up, then fades out and
 * destroys itself. Create's task ends when the show sequence completes, not when the banner is
 * removed.
 */
using System.Threading.Tasks;
using Archmage.GameSaveSystems;
using Defiance;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Archmage.Combat.UI
{
    public class CombatBanner : MonoBehaviour
    {
        [GetByTag("CanvasGroup")]
        [SerializeField] private CanvasGroup canvasGroup;
        [GetByTag("Text")]
        [SerializeField] private TMP_Text tmpText;

        /// <summary>
        /// The fade-in and the punch both start at time 0 and last 0.2s, and Hide is placed at
        /// secondsUp. With the default 2.5, the banner is fully visible from 0.2s and destroyed
        /// after a further 0.2s fade that starts at 2.5s.
        /// </summary>
        private async Task Initialize(string text, float secondsUp)
        {
            tmpText.text = text;
            canvasGroup.alpha = 0f;
            Vector3 scale = new Vector3(0.2f, 0.2f, 0.2f);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(canvasGroup.DOFade(1, 0.2f));
            sequence.Insert(0, canvasGroup.transform.DOPunchScale(scale, 0.2f));
            sequence.InsertCallback(secondsUp, Hide);
            await sequence.Play().AsyncWaitForCompletion();
        }

        /// <summary>
        /// async void because it runs as a sequence callback, so nothing awaits its fade-out or the
        /// Destroy.
        /// </summary>
        private async void Hide()
        {
            await canvasGroup.DOFade(0, 0.2f).AsyncWaitForCompletion();
            Destroy(gameObject);
        }

        public static async Task Create(Transform parentTransform, string text, float secondsUp = 2.5f)
        {
            CombatBanner instance = ResourceLoader.GetPrefabInstance<CombatBanner>(parentTransform, "Combat/CombatBanner");
            await instance.Initialize(text, secondsUp);
        }
    }
}
