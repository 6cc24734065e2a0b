/*
 * Scripted action that destroys the single GameObject given as its only requirement. Execute
 * extracts argument 0 and passes it to the Destroy extension in this namespace, which calls
 * Unity's GameObject.Destroy.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ActionDestroyGameObject : ActionBase
    {
        public ActionDestroyGameObject()
        {
            contract.label = "Destroy a GameObject";
            contract.AddText("Destroy ");
            contract.AddRequirement<GameObject>("GameObject");
            contract.AddText(".");
        }

        public async override Task Execute(List<Evaluate> args, Context triggerContext)
        {
            GameObject gameObject = await Extract(args, 0, triggerContext, (GameObject)null);
            // Unity carries out the destroy at the end of the current frame, not at once.
            gameObject.Destroy();
        }

        public override string GetTypeName() => "DestroyGameObject";        
    }
}
