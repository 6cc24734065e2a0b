/*
 * Provides an evaluate value that is true only when every bool in a counted run of arguments is
 * true.
 */
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionAreAllTrue : ValueFunctionBase
    {
        public ValueFunctionAreAllTrue() : base()
        {
            contract.label = "Are All of These True?";
            contract.description = "Returns true if all given bools are true.";

            contract.AddText("Are all ");
            contract.AddRequirement<int>("Number");
            contract.AddText(" of the following bools true: ");
            contract.AddRequirement<bool>("Bool 1");
            contract.AddText("?");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Argument 0 is the count, and arguments 1 through count are checked in order; a count
            // of zero gives true.
            int count = await Extract<int>(vars, 0, context);
            
            for (int i = 1; i < count + 1; i++)
            {
                var result = await Extract<bool>(vars, i, context);
                // Stops at the first false, so later bools are not evaluated. For example, 2,
                // true, false reads both bools and returns false.
                if (result == false)
                    return false;
            }

            return true;
        }

        public override string GetTypeName()
        {
            return "AreAllTrue";
        }
    }
}
