/*
 * Returns the GridSpot that the evaluation context holds for this function; nothing is read from
 * vars.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionMyBattleSpot : ValueFunctionBase
    {
        public ValueFunctionMyBattleSpot()
        {
            contract.label = "My Battle Spot";
            contract.AddText("Return trigger subscriber battle spot.");
            contract.deliverType = typeof(GridSpot);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The result is whatever context.Get yields for this class and GridSpot, returned
            // without checks.
            return await context.Get<ValueFunctionMyBattleSpot, GridSpot>();
        }

        public override string GetTypeName()
        {
            return "MyBattleSpot";
        }
    }
}
