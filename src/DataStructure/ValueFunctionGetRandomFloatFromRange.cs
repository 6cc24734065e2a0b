/*
 * Draws a random float from a Range argument: the contract asks for one Range and promises a
 * float, and GetValue awaits it and lets the Range pick the value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetRandomFloatFromRange : ValueFunctionBase
    {
        public ValueFunctionGetRandomFloatFromRange() : base()
        {
            contract.label = "Get a Random Float from a Range";
            contract.AddText("Get a random float from ");
            contract.AddRequirement<Range>("Range");
            contract.AddText(".");

            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var range = await Extract<Range>(vars, 0, context);

            // The draw uses the generator in utility.random, so it advances that shared sequence.
            return range.GetRandomFloat(utility.random);
        }

        public override string GetTypeName()
        {
            return "GetRandomFloatFromRange";
        }
    }
}
