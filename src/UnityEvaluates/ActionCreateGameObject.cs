/*
 * Scripted action that loads a prefab from a path and places it at a local position under a parent
 * transform. The constructor builds the contract as alternating text and requirements. Execute
 * reads the requirements back by index in that same order: 0 is the prefab path, 1 is the
 * position, 2 is the parent.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ActionCreateGameObject : ActionBase
    {
        public ActionCreateGameObject()
        {
            contract.label = "Create GameObject Prefab Instance";
            contract.description = "Create a GameObject prefab instance at the given position.";
            contract.AddText("Create ");
            contract.AddRequirement<string>("Prefab Path");
            contract.AddText(" at ");
            contract.AddRequirement<Vector3>("Position");
            contract.AddText(" as a child of ");
            contract.AddRequirement<Transform>("Parent Transform", supportsDefault: true);
            contract.AddText(".");
        }

        public async override Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string prefab = await Extract(args, 0, triggerContext, (string)null);
            Vector3 position = await Extract(args, 1, triggerContext, Vector3.zero);
            // When no parent is supplied, the window container is the fallback, which matches the
            // requirement marked supportsDefault.
            Transform parent = await Extract(args, 2, triggerContext, WindowContainer.Get());

            Transform spawnedPrefabTransform = ResourceLoader.GetPrefabInstance<Transform>(parent, prefab);
            // The position is set as localPosition, so it is relative to the parent. Under an
            // unrotated, unscaled parent at (5,0,0), a position of (1,0,0) ends at world (6,0,0).
            spawnedPrefabTransform.localPosition = position;
        }

        public override string GetTypeName() => "CreateGameObject";
    }
}
