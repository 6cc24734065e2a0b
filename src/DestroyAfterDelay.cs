using UnityEngine;

namespace Archmage
{
    public class DestroyAfterDelay : MonoBehaviour
    {
        [Tooltip(
            "Destroy after time. Takes into account timescale, so it will be destroyed faster if the game is running faster.")]
        [SerializeField]
        private float destroyDelayInSeconds = 2f;

        private void Start()
        {
            // Destroy counts the delay in scaled time, so it shortens real time when the game runs faster:
            // 2 s at scale 2 becomes 1 s. A timeScale of zero holds the object until time resumes.
            Destroy(this.gameObject, destroyDelayInSeconds);
        }
    }
}
