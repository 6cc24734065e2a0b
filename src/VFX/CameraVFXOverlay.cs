/*
 * Visual effect spawned as a child of a camera and placed in front of it with a fixed offset,
 * scale and rotation. It can also be destroyed after a lifetime measured in game milliseconds.
 * Create loads the prefab under the camera and calls Initialize. Start, which Unity runs
 * afterwards, launches the destroy timer when the lifetime is positive.
 */
using Archmage.GameSaveSystems;

using System;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.VFX
{
    public class CameraVFXOverlay : MonoBehaviour
    {
        /// <summary>
        /// The offset is added to the prefab's own local position, so it is measured from the
        /// camera and keeps whatever position the prefab already had.
        /// </summary>
        [NonSerialized] static readonly Vector3 OverlayOffset = new Vector3(-0.04f, 0.05f, 2.4f);
        [NonSerialized] static readonly Vector3 OverlayDefaultScaling = new Vector3(0.07874016f, 0.16f, 1);
        /// <summary>
        /// This rotation is 180 degrees about z, which turns the overlay upside down relative to
        /// the camera.
        /// </summary>
        [NonSerialized] static readonly Quaternion OverlayDefaultRotation = Quaternion.Euler(new Vector3(0, 0, 180));

        [Header("Settings")]
        [Tooltip("Automatically destroy this VFX after this number of seconds. Set to 0 to not destroy automatically.")]
        [SerializeField][Min(0)] private int destroyInMilliseconds = 500;

        private void Start()
        {
            if (destroyInMilliseconds > 0)
            {
                StartDestroyTimer();
            }
        }

        /// <summary>
        /// Divides by Time.timeScale so the lifetime follows game time: 500 ms at timeScale 0.5
        /// waits 1000 ms. While timeScale is 0 the timer waits for the game to resume first.
        /// </summary>
        private async Task StartDestroyTimer()
        {
            while (Time.timeScale <= 0f)
            {
                await Task.Yield();
            }

            await Task.Delay((int)(destroyInMilliseconds / Time.timeScale));

            Dispose();
        }

        void Initialize(Camera camera, float speedMultiplier)
        {
            transform.localPosition += OverlayOffset;

            // X scale is multiplied by the camera aspect so the overlay widens with the screen. At
            // 16:9 (about 1.778), x becomes about 0.14, while y and z keep their defaults.
            transform.localScale = new Vector3(OverlayDefaultScaling.x * camera.aspect, OverlayDefaultScaling.y, OverlayDefaultScaling.z);

            transform.localRotation = OverlayDefaultRotation;
        }

        public void Dispose()
        {
            Destroy( gameObject );
        }

        public static CameraVFXOverlay Create(Camera camera, string path, float speedMultiplier)
        {
            Transform cameraTransform = camera.gameObject.transform;
            CameraVFXOverlay poolVFX = ResourceLoader.GetPrefabInstance<CameraVFXOverlay>(cameraTransform, path);
            poolVFX.Initialize(camera, speedMultiplier);

            return poolVFX;
        }
    }
}
