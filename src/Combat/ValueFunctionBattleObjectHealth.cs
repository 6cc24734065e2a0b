/*
 * Provides a battle object's current HP as a value function: the constructor builds the contract's
 * sentence around one BattleObject slot with an int result, and GetValue fills that slot from
 * vars.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Returns a battle object's current HP as an int.
    /// </summary>
    public class ValueFunctionBattleObjectHealth : ValueFunctionBase
    {
        public override string GetTypeName() => "BattleObjectHealth";

        public ValueFunctionBattleObjectHealth()
        {
            contract.label = "Get Battle Object Health";

            contract.AddText("Get Health for ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");

            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Index 0 is the Battle Object requirement, the only one the constructor adds.
            BattleObject battleObject = await this.Extract<BattleObject>(vars, 0, context);
            // An object without a HealthComponent gives 0, not null.
            return battleObject.Get<HealthComponent>()?.hp ?? 0;
        }
    }
}
