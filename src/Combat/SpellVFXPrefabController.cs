using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Archmage.Combat
{
    /// <summary>
    /// A controller for the VFX of a spell, implementing the different VFX layers that a spell can trigger and the logic that should happen during those. The VFX for spells will expect various effects organized into distinct prefabs that could be triggered separately.
    /// </summary>
    /// <remarks>Make sure to update the <c>ParticlesFinishedTrigger</c> script on VFX with particle systems, so they can clean themselves up after being finished. </remarks>
    public class SpellVFXPrefabController : MonoBehaviour
    {
        [SerializeField] public string VFXName;
        [Space]
        [Header("Misc VFX Prefabs")]
        [SerializeField, Tooltip("NOTE: these will be played instantly")] private List<GameObject> originVFXPrefabs = new List<GameObject>();
        [SerializeField, Tooltip("NOTE: these will be played instantly")] private List<GameObject> targetVFXPrefabs = new List<GameObject>();
        [SerializeField] public UnityEvent OnProjectileCollidedTarget;
        [SerializeField] public UnityEvent OnVFXFinished;

        [Space]
        [Header("Casting VFX")]
        [SerializeField, Tooltip("NOTE: This VFX will be instantiated and expects it to clean itself up.")] public GameObject CastingVFXPrefab;
        [Space]

        [Header("Projectile VFX")]
        [SerializeField] public GameObject ProjectileVFXPrefab;
        [SerializeField] public float projectileDuration;

        [Space]
        [SerializeField] public GameObject CollisionVFXPrefab;

        private Vector3 OriginPoint;
        private Vector3 TargetPoint;

        public void StartAnimation(Vector3 OriginPoint, Vector3 TargetPoint, List<Action> collisionListeners, List<Action> VFXFinishListeners, float durationMultiplier = 1f)
        {
            this.OriginPoint = OriginPoint;
            this.TargetPoint = TargetPoint;

            // The callbacks are wrapped in UnityEvent listeners. Registering them before the VFX
            // start makes them fire on collision or on finish.
            if(collisionListeners != null)
            {
                // Add listeners to trigger animations when the projectile collides with its target
                OnProjectileCollidedTarget.AddListener(() =>
                {
                    TriggerActions(collisionListeners);
                });
            }

            if(VFXFinishListeners != null)
            {
                // Add listeners to trigger animations when the VFX finishes
                OnVFXFinished.AddListener(() =>
                {
                    TriggerActions(VFXFinishListeners);
                });
            }

            if (CastingVFXPrefab != null)
            {
                StartCastingVFX();
            }

            if (ProjectileVFXPrefab != null)
            {
                StartProjectileVFX(durationMultiplier);
            }

            // Initialize origin VFX prefabs
            if (originVFXPrefabs.Count > 0)
            {
                foreach (GameObject VFXPrefab in originVFXPrefabs)
                {
                    Instantiate(VFXPrefab, OriginPoint, Quaternion.identity);
                }
            }

            // Initialize Target VFX prefabs
            if (targetVFXPrefabs.Count > 0)
            {
                foreach (GameObject VFXPrefab in targetVFXPrefabs)
                {
                    Instantiate(VFXPrefab, TargetPoint, Quaternion.identity);
                }
            }
        }



        private void TriggerActions(List<Action> actions)
        {
            foreach (Action action in actions)
            {
                action();
            }
        }

        private void StartCastingVFX()
        {
            if (CastingVFXPrefab == null)
                return;

            GameObject CastingVFXInstance = Instantiate(CastingVFXPrefab, OriginPoint, Quaternion.identity);
        }

        /// <summary>
        /// Starts the projectile VFX animation based on distance between points of origin and target and on the set flight speed in the VFX Config template.
        /// </summary>
        /// <param name="durationMultiplier"></param>
        private void StartProjectileVFX(float durationMultiplier)
        {
            // Collision VFX and projectile removal are tied to the collision event. They only
            // happen if something calls ProjectileFinishedTraveling.
            OnProjectileCollidedTarget.AddListener(StartCollisionVFX);

            GameObject projectile = Instantiate(ProjectileVFXPrefab, OriginPoint, Quaternion.identity);

            OnProjectileCollidedTarget.AddListener(() =>
            {
                Destroy(projectile);
            });

            // flightTime is computed but never used. A multiplier of zero gives infinity or NaN.
            float flightTime = Vector3.Distance(OriginPoint, TargetPoint) / (projectileDuration * durationMultiplier);
        }

        /// <summary>
        /// Entry point for whatever drives the projectile. The parameters argument is ignored.
        /// </summary>
        public void ProjectileFinishedTraveling(object parameters)
        {
            OnProjectileCollidedTarget.Invoke();
        }

        /// <summary>
        /// Teardown runs when the collision particles finish. With no CollisionVFXPrefab, teardown
        /// waits for some other call.
        /// </summary>
        private void StartCollisionVFX()
        {
            OnVFXFinished.AddListener(Destroy);

            if (CollisionVFXPrefab == null)
                return;

            GameObject BurstVFXInstance = Instantiate(CollisionVFXPrefab, TargetPoint, Quaternion.identity);
            // The collision prefab must carry a ParticlesFinishedTrigger, otherwise this throws a
            // null reference.
            ParticlesFinishedTrigger particleListener = BurstVFXInstance.GetComponent<ParticlesFinishedTrigger>();
            particleListener.OnParticlesFinished += Destroy;
        }

        /// <summary>
        /// Fires the finish event first and then drops the references. It also destroys this
        /// controller's GameObject.
        /// </summary>
        private void Destroy()
        {
            OnVFXFinished.RemoveListener(Destroy);
            OnVFXFinished.Invoke();
            OnProjectileCollidedTarget = null;
            CollisionVFXPrefab = null;

            Destroy(gameObject);
        }
    }
}
