/*
 * Projectile effect spawned under the window container. It flies at constant speed from an origin
 * to a target, spawns an impact prefab there if one is set, and then destroys itself. Play awaits
 * the whole flight.
 */
using Archmage.GameSaveSystems;
using Archmage.UI;

using DG.Tweening;

using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.VFX
{
    public class SpellEffectProjectile : MonoBehaviour
    {
        public float speed = 100;
        public GameObject impactPrefab;

        async Task Initialize(Vector3 origin, Vector3 target)
        {
            transform.position = origin;
            transform.LookAt(target);

            // Travel time is distance divided by speed, so speed is in units per second. 250 units
            // at speed 100 take 2.5 seconds.
            float travelTime = Vector3.Distance(origin, target) / speed;
            await transform.DOMove(target, travelTime).AsyncWaitForCompletion();

            if (impactPrefab)
            {
                // The impact is placed under the window container, not under the projectile, so it
                // outlives the Destroy below.
                Instantiate(impactPrefab, target, Quaternion.identity, WindowContainer.Get());
            }

            Destroy(gameObject);
        }

        public async static Task Play(string path, Vector3 origin, Vector3 target)
        {
            SpellEffectProjectile poolVFX = ResourceLoader.GetPrefabInstance<SpellEffectProjectile>(WindowContainer.Get(), path);
            await poolVFX.Initialize(origin, target);
        }
    }
}
