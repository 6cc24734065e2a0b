/*
 * Defines a value function whose contract asks for a Location and declares a RandomSquirrelNoise
 * result. GetValue reads slot 0 as a Building and returns the result of its GetRandom method.
 */
using System;
using Archmage.DataStructure;
using SquirrelNoise5;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetLocationRNG : ValueFunctionBase
    {

        public ValueFunctionGetLocationRNG()
        {
            contract.label = "Get Location RNG";
            contract.description = "Returns the current RNG for the given location.";
            contract.AddText("Get ");
            contract.AddRequirement<Location>("Location");
            contract.AddText("'s Random.");
            contract.deliverType = typeof(RandomSquirrelNoise);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var location = await Extract<Building>(vars, 0, context, null);
            // Returns the result of GetRandom itself rather than a value drawn from it, so callers
            // draw their own numbers.
            return location.GetRandom();
        }

        public override string GetTypeName()
        {
            return "GetLocationRNG";
        }
    }
}
