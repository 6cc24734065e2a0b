/*
 * Scriptable action that removes one stack of a buff, named by its ID string, from a Battle Object
 * through the object's BuffComponent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class ActionRemoveBuffStack : ActionBase
    {
        public ActionRemoveBuffStack()
        {
            contract.label = "Remove one stack from a Combat Buff from Battle Object";
            contract.AddText("Remove one stack of ");
            contract.AddRequirement<string>("Combat Buff");
            contract.AddText(" from ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
        }

        public override string GetTypeName() => "RemoveBuffStack";

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // Unlike ActionRemoveBuff, the buff arrives as a string ID rather than a BattleBuff
            // instance, which matches the string requirement in the contract.
            var buffId = await Extract<string>(args, 0, triggerContext);

            var target = await Extract<BattleObject>(args, 1, triggerContext);

            if (target == null)
            {
                return;
            }

            var buffComponent = target.Get<BuffComponent>();

            if (buffComponent == null)
            {
                DLogger.Error("BattleObject " + target.name + " does not have a BuffComponent");
                return;
            }

            // Only a single stack is consumed per call, so removing several stacks takes one run
            // of the action per stack.
            await buffComponent.ConsumeBuffStackByID(buffId);
        }
    }
}
