using System;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// Polls the particle system each physics step and destroys the root object once it has
    /// finished.
    /// </summary>
    public class ParticlesFinishedTrigger : MonoBehaviour
    {
        public ParticleSystem particleGenerator;

        // The particle gameobject must delete itself. Listen to see that it has been done
        public Action OnParticlesFinished;
        public GameObject rootGameObject; // the object to destroy after the particles are finished

        /// <summary>
        /// Fires on the first step after the particles die. The Destroy call takes effect at the
        /// end of the frame.
        /// </summary>
        public void FixedUpdate()
        {
            if(!particleGenerator.IsAlive())
            {
                enabled = false;
                OnParticlesFinished?.Invoke();
                Destroy(rootGameObject);
            }
        }
    }
}
