/*
 * Provides an evaluate value that returns a random bool from a percentage argument.
 */
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ValueFunctionChance : ValueFunctionBase
    {
        public ValueFunctionChance() : base()
        {
            contract.label = "Chance";
            contract.description = "Returns true with a % chance.";

            contract.AddRequirement<float>("X");
            contract.AddText("% chance to return true.");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            float x = await Extract<float>(vars, 0, context);

            // The float is a percentage per the contract text and is handed to the Roll extension,
            // so each evaluation can give a different result.
            return x.Roll();
        }

        public override string GetTypeName()
        {
            return "Chance";
        }
    }
}
