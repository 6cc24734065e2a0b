/*
 * Provides an evaluate value that rounds a float argument up to an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCeiling : ValueFunctionBase
    {
        public ValueFunctionCeiling() : base()
        {
            contract.label = "Returns Ceiling";
            contract.description = "Returns the integer ceiling of a float.";
            contract.AddText("Ceiling ");
            contract.AddRequirement<float>("X");
            contract.AddText(".");

            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            float x = await Extract<float>(vars, 0, context);

            // Math.Ceiling rounds toward positive infinity: 2.1 gives 3, -2.5 gives -2, and a
            // whole value such as 4.0 stays 4.
            return (int) System.Math.Ceiling(x);
        }

        public override string GetTypeName()
        {
            return "Ceiling";
        }
    }
}
