/*
 * Value function that builds a Vector2 from two float requirements, x at index 0 and y at index 1,
 * and delivers it typed as Vector2.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionCreateVector2 : ValueFunctionBase
    {
        public ValueFunctionCreateVector2()
        {
            contract.label = "Create a Vector2";
            contract.description = "Returns a Vector2 made from the given x and y positions.";
            contract.AddText("Create a Vector2 at ");
            contract.AddRequirement<float>("x");
            contract.AddText(", ");
            contract.AddRequirement<float>("y");
            contract.AddText(".");
            contract.deliverType = typeof(Vector2);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Each component falls back to 0, so supplying only x = 3 yields (3, 0). The two
            // extracts run one after the other, never in parallel.
            float x = await Extract(vars, 0, context, (float)0);
            float y = await Extract(vars, 1, context, (float)0);
            return new Vector2(x, y);
        }

        public override string GetTypeName() => "CreateVector2";
    }
}
