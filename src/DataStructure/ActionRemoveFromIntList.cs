/*
 * Removes an int from a list of ints, both taken from its arguments, changing that list in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionRemoveFromIntList : ActionBase
    {
        public ActionRemoveFromIntList()
        {
            contract.label = "Remove an Int from an Int List";
            contract.description = "Removes an int from a list.";
            contract.AddText("Remove ");
            contract.AddRequirement<int>("Int");
            contract.AddText(" from ");
            contract.AddRequirement<List<int>>("List");
            contract.AddText(".");
        }


        public override string GetTypeName()
        {
            return "RemoveFromIntList";
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var number = await this.Extract<int>(args, 0, triggerContext);
            var list = await this.Extract<List<int>>(args, 1, triggerContext);

            // List.Remove drops only the first equal element and does nothing when the value is
            // absent; for example, removing 4 from [4, 7, 4] leaves [7, 4].
            list.Remove(number);
        }
    }
}
