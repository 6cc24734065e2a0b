/*
 * A value function that takes any IList and a value and delivers whether the list holds that
 * value. It works with the lists built by the list-creating value functions, since each delivers a
 * List that is an IList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionDoesListContain : ValueFunctionBase
    {
        public ValueFunctionDoesListContain() : base()
        {
            contract.label = "Does List Contain?";
            contract.description = "Returns true if the list contains the value.";
            contract.AddText("Does ");
            contract.AddRequirement<IList>("List");
            contract.AddText(" contain ");
            contract.AddRequirement<object>("Value");
            contract.AddText("?");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var list = await Extract<IList>(vars, 0, context);
            var value = await Extract<object>(vars, 1, context);

            // Items are compared with Equals, so boxed types must match: int 1 is not float 1.
            return list.Contains(value);
        }

        public override string GetTypeName()
        {
            return "DoesListContain";
        }
    }
}
