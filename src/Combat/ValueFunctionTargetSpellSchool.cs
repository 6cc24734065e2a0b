/*
 * Value function that exposes the target spell's School from the evaluation context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetSpellSchool : ValueFunctionBase
    {
        public ValueFunctionTargetSpellSchool()
        {
            contract.label = "Target Spell School";
            contract.AddText("Return target spell school.");
            contract.deliverType = typeof(School);
        }

        /// <summary>
        /// Ignores vars and returns context.Get, with this class as the key type and School as the
        /// result type.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetSpellSchool, School>();
        }

        public override string GetTypeName()
        {
            return "TargetSpellSchool";
        }
    }
}
