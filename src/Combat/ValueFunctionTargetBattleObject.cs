/*
 * Returns the BattleObject that the evaluation context holds for this function; it takes no
 * arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetBattleObject : ValueFunctionBase
    {
        public ValueFunctionTargetBattleObject()
        {
            contract.label = "Target Battle Object";
            contract.AddText("Return target battle object.");
            contract.deliverType = typeof(BattleObject);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The object comes straight from context.Get with this class as the first type
            // argument; no team, spot or null check is applied.
            return await context.Get<ValueFunctionTargetBattleObject, BattleObject>();
        }

        public override string GetTypeName()
        {
            return "TargetBattleObject";
        }
    }
}
