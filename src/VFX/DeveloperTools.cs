/*
 * Console commands, registered under the VFX. prefix through Quantum Console attributes, for
 * previewing effects by name. Each command prefixes the name with VFX/ to form a resource path and
 * calls the matching effect's factory.
 */
using QFSW.QC;
using UnityEngine;

namespace Archmage.VFX
{
    [CommandPrefix("VFX.")]
    public class DeveloperTools
    {
        [Command]
        public async static void PlayEffectProjectile(string spellVFXName, float targetX = 0, float targetY = 0, float targetZ = 0, float speedMultiplier = 1)
        {
            Vector3 target = new Vector3(targetX, targetY, targetZ);
            string prefab = "VFX/" + spellVFXName;
            // The projectile starts at the main camera's world position and flies to the target
            // given by the three coordinates, which default to the origin.
            SpellEffectProjectile.Play(prefab, Camera.main.gameObject.transform.position, target);
        }

        [Command]
        public async static void PlayEffectSceneCenter(string spellVFXName, float speedMultiplier = 1)
        {
            string prefab = "VFX/" + spellVFXName;
            // A null parent is passed to the effect's Create.
            EffectSceneCenter.Create(null, prefab, speedMultiplier);
        }

        [Command]
        public async static void PlayEffectCameraOverlay(string spellVFXName, float speedMultiplier = 1)
        {
            string prefab = "VFX/" + spellVFXName;
            CameraVFXOverlay.Create(Camera.main, prefab, speedMultiplier);
        }
    }
}
