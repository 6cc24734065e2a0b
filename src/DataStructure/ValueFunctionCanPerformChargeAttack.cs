/*
 * Provides an evaluate value that decides whether a battle object may use a charge attack by
 * looking for a specific buff on it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.Combat;

namespace Archmage.DataStructure
{
    public class ValueFunctionCanPerformChargeAttack : ValueFunctionBase
    {
        public ValueFunctionCanPerformChargeAttack() : base()
        {
            contract.label = "Can perform charge attack";
            contract.description = "Returns back whether the monster can perform the charge ability.";
            contract.AddText("Can ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(" perform charge attack?");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var battleObject = await Extract<BattleObject>(vars, 0, context);
            
            // A null object, or one without a BuffComponent, cannot charge.
            if (battleObject == null) return false;

            var buffs = battleObject.Get<BuffComponent>();
            if (buffs == null) return false;
            
            // Availability is tracked purely as the presence of this buff id, so it changes only
            // when that buff is added or removed.
            return buffs.GetBuffByID("_Enemy_Charge_Attack_Available") != null;
        }

        public override string GetTypeName()
        {
            return "CanPerformChargeAttack";
        }
    }
}
