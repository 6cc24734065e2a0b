/*
 * Value function that builds a Vector2Int from two int requirements, x at index 0 and y at index
 * 1, and delivers it typed as Vector2Int.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionCreateVector2Int : ValueFunctionBase
    {
        public ValueFunctionCreateVector2Int()
        {
            contract.label = "Create a Vector2Int";
            contract.description = "Returns a Vector2Int made from the given x and y positions.";
            contract.AddText("Create a Vector2Int at ");
            contract.AddRequirement<int>("x");
            contract.AddText(", ");
            contract.AddRequirement<int>("y");
            contract.AddText(".");
            contract.deliverType = typeof(Vector2Int);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Each component falls back to 0, so x = 2 with no y yields (2, 0). Float inputs are
            // not accepted here unless a converter provides an int.
            int x = await Extract(vars, 0, context, 0);
            int y = await Extract(vars, 1, context, 0);
            return new Vector2Int(x, y);
        }

        public override string GetTypeName() => "CreateVector2Int";
    }
}
