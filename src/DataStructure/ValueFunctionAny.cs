/*
 * Provides an evaluate value that reports whether its single list argument has any elements.
 */
using System.Collections;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionAny : ValueFunctionBase
    {
        public ValueFunctionAny()
        {
            contract.label = "Any";
            contract.description = "Checks whether the list has any elements.";
            contract.AddText("Are there any items in ");
            contract.AddRequirement<IList>("List");
            contract.AddText(".");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var list = await Extract<IList>(vars, 0, context);

            // Works on the non-generic IList, so any list type counts; an empty list gives false.
            return list.Count > 0;
        }

        public override string GetTypeName()
        {
            return "Any";
        }
    }
}
