/*
 * Destroys its GameObject once the attached particle system is no longer alive, checking every
 * frame; without a ParticleSystem it is never destroyed.
 */
using TMPro;

using Defiance;
using UnityEngine;


namespace Archmage
{
    class AutoDestroyParticleOnCompletion : MonoBehaviour
    {
        private ParticleSystem ps;
        void Start()
        {
            ps = GetComponent<ParticleSystem>();
        }

        void Update()
        {
            if (ps != null && !ps.IsAlive())
            {
                Destroy(gameObject);
            }
        }
    }
}
