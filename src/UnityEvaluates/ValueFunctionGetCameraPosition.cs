/*
 * Value function with no requirements that returns the world position of the camera Unity reports
 * as Camera.main.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionGetCameraPosition : ValueFunctionBase
    {
        public ValueFunctionGetCameraPosition()
        {
            contract.label = "Get Camera Position";
            contract.description = "Returns the position of the main Camera.";
            contract.deliverType = typeof(Vector3);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // This needs an enabled camera tagged MainCamera. Without one, Camera.main is null and
            // the transform access throws.
            return Camera.main.transform.position;
        }

        public override string GetTypeName() => "GetCameraPosition";
    }
}
