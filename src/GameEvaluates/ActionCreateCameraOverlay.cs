/*
 * Script action that creates a camera overlay from a prefab path on the main camera, taking the
 * path from its one requirement slot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;
using Archmage.VFX;
namespace Archmage.GameEvaluates
{
    public class ActionCreateCameraOverlay : ActionBase
    {
        public ActionCreateCameraOverlay()
        {
            contract.label = "Create a Camera Overlay";
            contract.description = "Create a Camera Overlay";

            contract.AddText("Create camera overlay of ");
            contract.AddRequirement<string>("Prefab Path");
            contract.AddText(".");
        }
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var path = await Extract<string>(args, 0, triggerContext);

            // Camera.main is used, so the scene needs a camera tagged MainCamera. The 1f is a
            // fixed argument to CameraVFXOverlay.Create, and the call is not awaited.
            CameraVFXOverlay.Create(Camera.main, path, 1f);
        }

		public override string GetTypeName()
		{
            return "CreateCameraOverlay";
		}
	}
}
