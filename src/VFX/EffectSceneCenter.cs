/*
 * Effect component spawned from a prefab path under a given parent. Create instantiates it through
 * the resource loader and then calls Initialize with the speed multiplier.
 */
using Archmage.GameSaveSystems;
using Archmage.UI;


using UnityEngine;

namespace Archmage.VFX
{
    public class EffectSceneCenter : MonoBehaviour
    {
        void Initialize(float speedMultiplier)
        {
        }

        public static EffectSceneCenter Create(Transform parentTransform, string path, float speedMultiplier)
        {
            EffectSceneCenter vfx = ResourceLoader.GetPrefabInstance<EffectSceneCenter>(parentTransform, path);
            vfx.Initialize(speedMultiplier);

            return vfx;
        }
    }
}
