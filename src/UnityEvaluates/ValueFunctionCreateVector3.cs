/*
 * Value function that builds a Vector3 from three float requirements, x, y and z at indices 0, 1
 * and 2, and delivers it typed as Vector3.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionCreateVector3 : ValueFunctionBase
    {
        public ValueFunctionCreateVector3()
        {
            contract.label = "Create a Vector 3";
            contract.description = "Returns a Vector3 made from the given x, y, and z positions.";
            contract.AddText("Create a Vector3 at ");
            contract.AddRequirement<float>("x");
            contract.AddText(", ");
            contract.AddRequirement<float>("y");
            contract.AddText(", ");
            contract.AddRequirement<float>("z");
            contract.AddText(".");
            contract.deliverType = typeof(Vector3);
        }

        public async override Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Each component falls back to 0 on its own, so supplying x = 1 and z = 4 without y
            // yields (1, 0, 4). The components are resolved in order, one await after another.
            float x = await Extract(vars, 0, context, (float)0);
            float y = await Extract(vars, 1, context, (float)0);
            float z = await Extract(vars, 2, context, (float)0);
            return new Vector3(x, y, z);
        }

        public override string GetTypeName() => "CreateVector3";
    }
}
