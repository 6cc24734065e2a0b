/*
 * Script value function that reads the z component of a Vector3. Its contract frames one Vector3
 * requirement as "Get … 's z value." and declares a float result. GetValue awaits the requirement
 * at vars index 0 and returns z; (2, 5, 8) gives 8.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionGetVector3Z : ValueFunctionBase
    {
        public ValueFunctionGetVector3Z()
        {
            contract.label = "Get a Vector3's Z";
            contract.description = "Returns a Vector3's z value.";
            contract.AddText("Get ");
            contract.AddRequirement<UnityEngine.Vector3>("Vector3");
            contract.AddText("'s z value.");
            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var vector = await Extract<UnityEngine.Vector3>(vars, 0, context);
            return vector.z;
        }

        public override string GetTypeName()
        {
            return "GetVector3Z";
        }
    }
}
