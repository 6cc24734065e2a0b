/*
 * Returns one element of a list argument: the contract asks for an IList and an int, and GetValue
 * awaits both and indexes the list. The result is typed only as object, as deliverType says, so a
 * caller gets no element type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetFromListIndex : ValueFunctionBase
    {
        public ValueFunctionGetFromListIndex() : base()
        {
            contract.label = "Get from List at Index";
            contract.description = "Gets the item at an index of a list, starting at 0.";
            contract.AddText("Get the item of ");
            contract.AddRequirement<IList>("List");
            contract.AddText(" at index ");
            contract.AddRequirement<int>("Index");
            contract.AddText(".");

            contract.deliverType = typeof(object);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var list = await Extract<IList>(vars, 0, context);
            // Indexing starts at 0: for a list of three items, index 2 gives the last.
            int index = await Extract<int>(vars, 1, context);

            // An index outside the list throws.
            return list[index];
        }

        public override string GetTypeName()
        {
            return "GetFromListIndex";
        }
    }
}
