/*
 * Scripted action that tweens a GameObject to a world position with DOTween. Execute completes
 * only when the tween finishes, so a sequence awaiting it pauses for the whole move. Requirements
 * are read by index: 0 is the object, 1 the target, 2 the duration in milliseconds.
 */
using Archmage.DataStructure;

using DG.Tweening;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ActionMoveGameObject : ActionBase
    {
        public ActionMoveGameObject()
        {
            contract.label = "Move GameObject to World Position";
            contract.description = "Adjust the given character's Nourishment value.";
            contract.AddText("Move ");
            contract.AddRequirement<GameObject>("GameObject");
            contract.AddText(" to ");
            contract.AddRequirement<Vector3>("World Position");
            contract.AddText(" over ");
            contract.AddRequirement<int>("Duration");
            contract.AddText(" ms.");
        }

        public async override Task Execute(List<Evaluate> args, Context triggerContext)
        {
            GameObject gameObject = await Extract(args, 0, triggerContext, (GameObject)null);
            Vector3 position = await Extract(args, 1, triggerContext, Vector3.zero);
            // Duration is authored in milliseconds, but DOTween takes seconds, so 1500 becomes
            // 1.5f. The fallback of 0 gives an instant move.
            float duration = await Extract(args, 2, triggerContext, 0) / 1000f;

            await gameObject.transform.DOMove(position, duration).AsyncWaitForCompletion();
        }

        public override string GetTypeName() => "MoveGameObject";
    }
}
