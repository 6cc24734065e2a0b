/*
 * Provides an evaluate value that picks one random element from a list argument.
 */
using System.Collections;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ValueFunctionChooseFromList : ValueFunctionBase
    {
        public ValueFunctionChooseFromList() : base()
        {
            contract.label = "Pick from list";
            contract.description = "Gets a random item from the list";
            
            // label
            contract.AddText("Get a random item from ");
            // list of stuff
            contract.AddRequirement<IList>("List");
            contract.AddText(".");

            // deliverType is object because the element type depends on the list supplied.
            contract.deliverType = typeof(object);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var theList = await Extract<IList>(vars, 0, context);

            // A null or empty list gives null rather than an error.
            if (theList == null || theList.Count == 0) return null;

            int choice = utility.Random(theList.Count - 1);

            return theList[choice];
        }

        public override string GetTypeName()
        {
            return "ChooseFromList";
        }
    }
}
