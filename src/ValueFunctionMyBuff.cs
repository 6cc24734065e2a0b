/*
 * Defines a value function with no requirements that returns the Buff held by the evaluation
 * context and ignores vars.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionMyBuff : ValueFunctionBase
    {

        public ValueFunctionMyBuff()
        {
            contract.label = "My Buff";
            contract.AddText("Returns this world buff.");
            contract.deliverType = typeof(Buff);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // The class passes itself as the first type argument of Context.Get and Buff as the
            // result type.
            return await context.Get<ValueFunctionMyBuff, Buff>();
        }

        public override string GetTypeName()
        {
            return "MyBuff";
        }
    }
}
