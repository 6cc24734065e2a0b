using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Yields the battle strand that records what happens in the battle. StartNewBattleStrand
    /// stores it on the battle's context under this type.
    /// </summary>
    public class ValueFunctionBattleStrand : ValueFunctionBase
    {
        public ValueFunctionBattleStrand()
        {
            contract.label = "Battle Strand";
            contract.AddText("Return the current battle strand.");
            contract.deliverType = typeof(BattleStrand);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionBattleStrand, BattleStrand>();
        }

        public override string GetTypeName()
        {
            return "BattleStrand";
        }
    }
}
