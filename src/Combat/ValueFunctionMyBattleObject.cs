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
    public class ValueFunctionMyBattleObject : ValueFunctionBase
    {
        public ValueFunctionMyBattleObject()
        {
            contract.label = "My Battle Object";
            contract.AddText("Return subscribing Battle Object.");
            contract.deliverType = typeof(BattleObject);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Differs from the TargetBattleObject function only in the class passed as
            // context.Get's first type argument; both ask for a BattleObject.
            return await context.Get<ValueFunctionMyBattleObject, BattleObject>();
        }

        public override string GetTypeName()
        {
            return "MyBattleObject";
        }
    }
}
