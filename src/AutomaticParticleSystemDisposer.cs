/*
 * Destroys a spawned effect once its particles finish. Each listed particle system runs at the
 * current time scale and is destroyed after its duration divided by that scale. The whole
 * GameObject goes after the longest of these.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class AutomaticParticleSystemDisposer : MonoBehaviour
    {
        [GetComponent]
        [SerializeField]
        private SerializableList<ParticleSystem> particleSystemOnInstance;


        void Awake()
        {
            float timeScale = Time.timeScale;
            ParticleSystem.MainModule mainModule;
            float longestTime = 0;
            float duration;
            foreach (ParticleSystem particleSystem in particleSystemOnInstance.GetList())
            {
                mainModule = particleSystem.main;
                mainModule.simulationSpeed = timeScale;
                // Example: a duration of 2 with timeScale 0.5 gives 4. With no systems,
                // longestTime stays 0.
                duration = mainModule.duration / timeScale;
                Destroy(particleSystem, duration);
                if (duration > longestTime)
                {
                    longestTime = duration;
                }
            }

            Destroy(gameObject, longestTime);
        }
    }
}
