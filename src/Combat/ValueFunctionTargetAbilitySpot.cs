/*
 * Returns the GridSpot that the evaluation context holds for this function; it takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetAbilitySpot : ValueFunctionBase
    {
        public ValueFunctionTargetAbilitySpot()
        {
            contract.label = "Target Ability Spot";
            // Unlike most of these accessors, this contract also sets a description alongside its
            // label.
            contract.description =
                "Returns the battle-spot the ability is being considered at.";
            contract.AddText("Return ability spot");
            contract.deliverType = typeof(GridSpot);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The spot is read from the context with this class and GridSpot as type arguments; no
            // grid lookup is done here.
            return await context.Get<ValueFunctionTargetAbilitySpot, GridSpot>();
        }

        public override string GetTypeName()
        {
            return "TargetAbilitySpot";
        }
    }
}
