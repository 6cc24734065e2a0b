/*
 * Value function that yields a minute count for the buff given as its first argument, by calling
 * GetLifetimeInMinutes. The contract's text pieces and single Buff requirement describe that one
 * argument, and its deliver type is int.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionGetBuffLifetimeInMinutes : ValueFunctionBase
    {
        public ValueFunctionGetBuffLifetimeInMinutes()
        {
            contract.label = "Get Buff Elapsed In Minutes";
            contract.description = "Returns the minutes elapsed on the given buff.";

            contract.AddText("Get minutes elapsed on buff ");
            contract.AddRequirement<Buff>("Buff");
            contract.AddText(".");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var buff = await this.Extract<Buff>(vars, 0, context, null);
            // A missing buff gives 0, which callers cannot tell apart from a buff that reports 0
            // minutes.
            if (buff == null)
                return 0;

            return buff.GetLifetimeInMinutes();
        }

        public override string GetTypeName()
        {
            return "GetBuffLifetimeInMinutes";
        }
    }
}
