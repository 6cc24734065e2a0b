/*
 * Value function that gives scripted logic the damage source of the current target, either a
 * battle object or a buff, as held in the evaluation context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetDamageSource : ValueFunctionBase
    {
        public ValueFunctionTargetDamageSource()
        {
            contract.label = "Target Damage Source";
            contract.AddText("Returns the battleObject or buff responsible for the damage taken.");
            contract.deliverType = typeof(IDamageSource);
        }

        /// <summary>
        /// vars is ignored. The result comes from context.Get, with this class and IDamageSource as
        /// type arguments.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetDamageSource, IDamageSource>();
        }

        public override string GetTypeName()
        {
            return "TargetDamageSource";
        }
    }
}
