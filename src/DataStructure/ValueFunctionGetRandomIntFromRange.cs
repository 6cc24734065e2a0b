/*
 * Draws a random int from a Range argument: the contract asks for one Range and promises an int,
 * and GetValue awaits it and has the Range pick the number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetRandomIntFromRange : ValueFunctionBase
    {
        public ValueFunctionGetRandomIntFromRange() : base()
        {
            contract.label = "Get a Random Int from a Range";
            contract.AddText("Get a random int from ");
            contract.AddRequirement<Range>("Range");
            contract.AddText(".");

            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var range = await Extract<Range>(vars, 0, context);

            // Like the float version, this draws from the generator in utility.random.
            return range.GetRandomInt(utility.random);
        }

        public override string GetTypeName()
        {
            return "GetRandomIntFromRange";
        }
    }
}
