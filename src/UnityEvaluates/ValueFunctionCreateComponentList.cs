/*
 * Value function that builds a List<Component>. Argument 0 gives the length, and arguments 1
 * through Length are the items. The contract declares only the length requirement; the items are
 * read by position after it.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionCreateComponentList : ValueFunctionBase
    {
        public ValueFunctionCreateComponentList()
        {
            contract.label = "Create Component List";
            contract.description = "Creates a list of components with the given values.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Length");
            contract.AddText(" with ");
            contract.deliverType = typeof(List<Component>);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            List<Component> output = new List<Component>();

            // A count of 0 or less skips the loop and returns an empty list. With Length 2, items
            // come from indices 1 and 2. An item that falls back to its default is added as null,
            // not skipped.
            int count = await Extract(vars, 0, context, 0);

            for (int i = 0; i < count; i++)
            {
                Component component = await Extract(vars, (i + 1), context, (Component)null);
                output.Add(component);
            }

            return output;
        }

        public override string GetTypeName() => "CreateComponentList";
    }
}
