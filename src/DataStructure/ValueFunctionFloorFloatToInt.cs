/*
 * A value function that takes one float and delivers its floor as an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionFloorFloatToInt : ValueFunctionBase
    {
        public ValueFunctionFloorFloatToInt() : base()
        {
            contract.label = "Floor Float to Int";
            contract.description = "Returns the integer floor of a float.";
            contract.AddText("Floor ");
            contract.AddRequirement<float>("X");
            contract.AddText(".");

            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            float x = await Extract<float>(vars, 0, context);

            // Rounds toward negative infinity: 2.9 gives 2 and -2.1 gives -3.
            return (int) System.Math.Floor(x);
        }

        public override string GetTypeName()
        {
            return "FloorFloatToInt";
        }
    }
}
