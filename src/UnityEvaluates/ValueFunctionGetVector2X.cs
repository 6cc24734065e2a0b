/*
 * Script value function that reads the x component of a Vector2. Its contract builds the sentence
 * "Get " + one Vector2 requirement + "'s x value." and declares a float result. GetValue awaits
 * the requirement at vars index 0 and returns x; (1.5, 4) gives 1.5.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionGetVector2X : ValueFunctionBase
    {
        public ValueFunctionGetVector2X()
        {
            contract.label = "Get a Vector2's X";
            contract.description = "Returns a Vector2's x value.";
            contract.AddText("Get ");
            contract.AddRequirement<UnityEngine.Vector2>("Vector2");
            contract.AddText("'s x value.");
            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var vector = await Extract<UnityEngine.Vector2>(vars, 0, context);
            return vector.x;
        }

        public override string GetTypeName()
        {
            return "GetVector2X";
        }
    }
}
