/*
 * Value function that builds a List<Vector2>. Argument 0 gives the length, and arguments 1 through
 * Length are the items. Only the length appears in the contract; the items are read by position
 * after it.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionCreateVector2List : ValueFunctionBase
    {
        public ValueFunctionCreateVector2List()
        {
            contract.label = "Create Vector2 List";
            contract.description = "Creates a list of components with the given values.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Length");
            contract.AddText(" with ");
            contract.deliverType = typeof(List<Vector2>);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            List<Vector2> output = new List<Vector2>();

            // A count of 0 or less returns an empty list. With Length 2, indices 1 and 2 are read,
            // and an item that falls back becomes (0, 0) rather than being left out.
            int count = await Extract(vars, 0, context, 0);

            for (int i = 0; i < count; i++)
            {
                Vector2 thisResult = await Extract(vars, i + 1, context, default(Vector2));
                output.Add(thisResult);
            }

            return output;
        }

        public override string GetTypeName() => "CreateVector2List";
    }
}
