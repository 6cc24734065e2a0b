/*
 * Value function that takes one Vector2Int requirement and delivers its x component as an int.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionGetVector2IntX : ValueFunctionBase
    {
        public ValueFunctionGetVector2IntX()
        {
            contract.label = "Get a Vector2Int's X";
            contract.description = "Returns a Vector2Int's x value.";
            contract.AddText("Get ");
            contract.AddRequirement<Vector2Int>("Vector2Int");
            contract.AddText("'s x value.");
            contract.deliverType = typeof(int);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The fallback is (0, 0), so an unresolved argument yields 0. A supplied value of (4,
            // 7) yields 4.
            Vector2Int vector2Int = await Extract(vars, 0, context, default(Vector2Int));
            return vector2Int.x;
        }

        public override string GetTypeName() => "GetVector2IntX";
    }
}
