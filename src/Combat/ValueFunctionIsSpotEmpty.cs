/*
 * Answers whether a grid spot is empty, which here means its IsBlocked check returns false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionIsSpotEmpty : ValueFunctionBase
    {
        public ValueFunctionIsSpotEmpty()
        {
            contract.label = "Is spot empty";
            contract.AddText("is ");
            contract.AddRequirement<GridSpot>("Spot");
            contract.AddText(" empty?");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var spot = await Extract<GridSpot>(vars, 0, context);
            // A missing spot returns null, not false, so callers reading the declared bool must
            // allow for a null result.
            if (spot == null) return null;
            return !spot.IsBlocked();
        }

        public override string GetTypeName()
        {
            return "IsSpotEmpty";
        }
    }
}
