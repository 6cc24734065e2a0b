/*
 * Reports how many stacks an extracted battle buff currently has, as an integer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetCombatBuffStacks : ValueFunctionBase
    {
        public ValueFunctionGetCombatBuffStacks()
        {
            contract.label = "Get Combat Buff Stacks";
            contract.AddText("Return the number of buff stacks of ");
            contract.AddRequirement<BattleBuff>("Buff");
            contract.AddText(".");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var buff = await Extract<BattleBuff>(vars, 0, context);
            // A missing buff reads as zero stacks, so an absent buff and a buff holding 0 stacks
            // give the same result.
            if (buff == null) return 0;

            return buff.stacks;
        }

        public override string GetTypeName()
        {
            return "GetCombatBuffStacks";
        }
    }
}
