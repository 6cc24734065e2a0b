/*
 * Script value function that reads the x component of a Vector3. The contract holds a label, a
 * description and the sentence "Get " + one Vector3 requirement + "'s x value.", with float
 * declared as the result. GetValue awaits the requirement at vars index 0 and returns x; (2, 5, 8)
 * gives 2.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionGetVector3X : ValueFunctionBase
    {
        public ValueFunctionGetVector3X()
        {
            contract.label = "Get a Vector3's X";
            contract.description = "Returns a Vector3's x value.";
            contract.AddText("Get ");
            contract.AddRequirement<UnityEngine.Vector3>("Vector3");
            contract.AddText("'s x value.");
            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var vector = await Extract<UnityEngine.Vector3>(vars, 0, context);
            return vector.x;
        }

        public override string GetTypeName()
        {
            return "GetVector3X";
        }
    }
}
