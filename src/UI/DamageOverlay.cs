/*
 * Plays a screen-damage effect whenever the player takes damage. The component subscribes to the
 * PlayerTookDamage message only while it is enabled. Each message creates a camera overlay effect
 * on the main camera.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Archmage.VFX;
using Defiance;

namespace Archmage.UI
{
    public class DamageOverlay : MonoBehaviour
    {

        [Header("Components")]
        [GetByTag("CanvasGroup")] [SerializeField] private CanvasGroup canvasGroup = null;
        [GetByTag("Image")] [SerializeField] private Image image = null;

        [Header("Settings")]
        [SerializeField] private float overlayDuration = 0.2f;
        [SerializeField] private Ease overlayEase = Ease.InOutBounce;

        private Sequence sequence;

        private void Awake()
        {
            // The canvas group starts invisible whatever the prefab's saved alpha is.
            canvasGroup.alpha = 0f;
        }

        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable ties playback to the active
            // state, so a disabled or destroyed overlay gets no messages.
            Messenger.AddListener(Events.PlayerTookDamage, PlayAnimation);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(Events.PlayerTookDamage, PlayAnimation);
        }

        private void PlayAnimation()
        {
            // A new overlay is created on each call, so repeated damage messages create one
            // overlay each.
            CameraVFXOverlay.Create(Camera.main, "VFX/VFX_ScreenDamage_01", 1f);
        }
    }
}
