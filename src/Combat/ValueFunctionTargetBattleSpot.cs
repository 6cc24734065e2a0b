/*
 * Returns the GridSpot that the evaluation context holds for this function; vars is not read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetBattleSpot : ValueFunctionBase
    {
        public ValueFunctionTargetBattleSpot()
        {
            contract.label = "Target Battle Spot";
            contract.AddText("Return target battle spot.");
            contract.deliverType = typeof(GridSpot);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Differs from the MyBattleSpot function only in the class given to context.Get, and
            // the spot is returned without any grid lookup.
            return await context.Get<ValueFunctionTargetBattleSpot, GridSpot>();
        }

        public override string GetTypeName()
        {
            return "TargetBattleSpot";
        }
    }
}
