/*
 * Returns the scene setup string that EventSceneSetupChanged.Dispatch stored in the event context
 * under this type as key. The contract has no requirements, so vars goes unused.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionTargetSceneSetup : ValueFunctionBase
    {
        public ValueFunctionTargetSceneSetup()
        {
            contract.label = "Target Scene Setup";
            contract.description = "Returns the scene setup the game has been changed to.";
            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetSceneSetup, string>();
        }

        public override string GetTypeName()
        {
            return "TargetSceneSetup";
        }
    }
}
