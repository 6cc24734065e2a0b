/*
 * Reports how many items a list argument holds: the contract asks for one IList and promises an
 * int, and GetValue awaits that list and returns its Count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetListLength : ValueFunctionBase
    {
        public ValueFunctionGetListLength() : base()
        {
            contract.label = "Get List Length";
            contract.description = "Returns the number of items in a list.";
            contract.AddText("The number of items in ");
            contract.AddRequirement<IList>("List");
            contract.AddText(".");

            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var list = await Extract<IList>(vars, 0, context);

            // An empty list gives 0; Count is read at the moment this value is asked for.
            return list.Count;
        }

        public override string GetTypeName()
        {
            return "GetListLength";
        }
    }
}
