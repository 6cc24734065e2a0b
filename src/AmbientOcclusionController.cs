/*
 * Keeps the HBAO override in this object's Volume profile in line with the player's
 * ambient-occlusion setting, and registers the controller with ApplicationMaster while enabled so
 * the setting can be reapplied through it.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Defiance;
using HorizonBasedAmbientOcclusion.Universal;

namespace Archmage
{
    
    [RequireComponent(typeof(Volume))]
    public class AmbientOcclusionController : MonoBehaviour
    {
        void OnEnable()
        {
            ApplicationMaster.Instance.ambientOcclusion = this;
            SetAmbientOcclusion();
        }
    
        void OnDisable()
        {
            // Clears the slot only if it still points here, so a controller enabled later keeps
            // its registration.
            if (ApplicationMaster.Instance.ambientOcclusion == this)
            {
                ApplicationMaster.Instance.ambientOcclusion = null;
            }
        }

        public void SetAmbientOcclusion()
        {
            if (GetComponent<Volume>().profile.TryGet<HBAO>(out var hbao))
            {
                hbao.active = ApplicationMaster.Instance.Settings.usingAmbientOcclusion;
            }
            else
            {
                DLogger.Error(2, "No HBAO found!", ProcessTag.camera_system);
            }
        }
    }
}
