/*
 * Scriptable action that restores an integer amount of Protection to a Battle Object through its
 * HealthComponent, passing the action's context along with the amount.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ActionRestoreProtection : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            // The amount is read from argument 0 and the object from argument 1, which matches the
            // order of the requirements in the constructor.
            var protectionAmount = await Extract<int>(args, 0, context, 0);
            var battleObject = await Extract<BattleObject>(args, 1, context);
            var health = battleObject.Get<HealthComponent>();

            // Objects without a HealthComponent are left unchanged.
            if (health != null)
            {
                health.RestoreProtection(context, protectionAmount);
            }
        }

        public ActionRestoreProtection()
        {
            contract.label = "Deal Damage to a Battle Object";
            contract.description = "Deals damage to a Battle Object by a given amount.";
            contract.AddText("Restore ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(" ");
            contract.AddText(" Protection to ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(".");
        }

        public override string GetTypeName() => "RestoreProtection";
    }
}
