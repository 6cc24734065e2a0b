/*
 * Scriptable action that overwrites a Battle Object's hp with a given integer through its
 * HealthComponent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ActionSetBattleObjectHealth : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var battleObject = await Extract<BattleObject>(args, 0, triggerContext);
            var value = await Extract<int>(args, 1, triggerContext);

            var health = battleObject.Get<HealthComponent>();
            
            // hp is assigned directly rather than through a method call, so unlike
            // ActionRestoreProtection no context goes along with the change. Objects without a
            // HealthComponent are skipped.
            if (health != null)
                health.hp = value;
        }

        public ActionSetBattleObjectHealth()
        {
            contract.label = "Set Battle Object Health";
            contract.description = "Sets the health of a Battle Object.";
            contract.AddText("Set ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText("'s health to ");
            contract.AddRequirement<int>("Value");
            contract.AddText(".");
        }

        public override string GetTypeName() => "SetBattleObjectHealth";
    }
}
