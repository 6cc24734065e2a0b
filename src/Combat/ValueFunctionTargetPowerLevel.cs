/*
 * Value function that gives the target spell's power level as an int from the evaluation context.
 * Its type name is TargetPowerLevel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetPowerLevel : ValueFunctionBase
    {
        public ValueFunctionTargetPowerLevel()
        {
            contract.label = "Target Spell Power Level";
            contract.AddText("Return target spell power level.");
            contract.deliverType = typeof(int);
        }

        /// <summary>
        /// Ignores vars and calls context.Get, with this class as the key type and int as the
        /// result type.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetPowerLevel, int>();
        }

        public override string GetTypeName()
        {
            return "TargetPowerLevel";
        }
    }
}
