/*
 * Scriptable action that removes a given buff from a given Battle Object by handing the buff to
 * the target's BuffComponent. A missing buff or target ends it quietly. A target without a
 * BuffComponent is logged as an error and skipped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class ActionRemoveBuff : ActionBase
    {
        public ActionRemoveBuff()
        {
            contract.label = "Remove Buff from Battle Object";
            contract.AddText("Remove ");
            contract.AddRequirement<BattleBuff>("Combat Buff");
            contract.AddText(" from ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
        }

        public override string GetTypeName() => "RemoveBuff";

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var buff = await Extract<BattleBuff>(args, 0, triggerContext);

            if (buff == null)
            {
                return;
            }
            
            // The buff is checked before the target is extracted, so a null buff means the target
            // argument is never evaluated.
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

            // The class name goes in as the second argument to RemoveBuff.
            await buffComponent.RemoveBuff(buff, nameof(ActionRemoveBuff));
        }
    }
}
