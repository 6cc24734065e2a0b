/*
 * A value function that joins the strings of a list argument into one string, with an optional
 * separator between items. The list comes first and the separator second, matching the contract's
 * slots.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateStringFromStringList : ValueFunctionBase
    {
        public ValueFunctionCreateStringFromStringList() : base()
        {
            contract.label = "Create String from String List";
            contract.description = "Joins the strings of a list into one string.";
            contract.AddText("Join ");
            contract.AddRequirement<List<string>>("List");
            contract.AddText(" with the separator ");
            contract.AddRequirement<string>("Separator", 0, -1, true);
            contract.AddText(".");

            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var list = await Extract<List<string>>(vars, 0, context);
            // Without a separator the strings are joined directly.
            var separator = await Extract<string>(vars, 1, context, "");

            // With the list ["a", "b"] and the separator ", ", the result is "a, b"; an empty list
            // gives an empty string, and a null list makes string.Join throw.
            return string.Join(separator, list);
        }

        public override string GetTypeName()
        {
            return "CreateStringFromStringList";
        }
    }
}
