/*
 * Script value function that reads the y component of a Vector2Int. The constructor declares the
 * contract: a label, a description, the sentence "Get " + one Vector2Int requirement + "'s y
 * value.", and an int result. GetValue awaits that first requirement from vars at index 0 and
 * returns its y; (3, 7) gives 7.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionGetVector2IntY : ValueFunctionBase
    {
        public ValueFunctionGetVector2IntY()
        {
            contract.label = "Get a Vector2Int's Y";
            contract.description = "Returns a Vector2Int's y value.";
            contract.AddText("Get ");
            contract.AddRequirement<UnityEngine.Vector2Int>("Vector2Int");
            contract.AddText("'s y value.");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var vector = await Extract<UnityEngine.Vector2Int>(vars, 0, context);
            return vector.y;
        }

        public override string GetTypeName()
        {
            return "GetVector2IntY";
        }
    }
}
