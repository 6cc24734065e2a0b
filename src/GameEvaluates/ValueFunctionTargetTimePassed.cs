/*
 * Returns the WorldDateDifference that EventPassTime.Dispatch stored in the context under this
 * type as key. With no requirements in its contract, vars goes unused.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionTargetTimePassed : ValueFunctionBase
    {
        public ValueFunctionTargetTimePassed()
        {
            contract.label = "Time Passed";
            contract.description = "Returns the amount of time passed leading to this trigger.";
            contract.deliverType = typeof(WorldDateDifference);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetTimePassed, WorldDateDifference>();
        }

        public override string GetTypeName()
        {
            return "TargetTimePassed";
        }
    }
}
