/*
 * Looks up a named buff on a battle object through its BuffComponent. The first argument is the
 * buff identifier and the second is the object, in the same order the constructor declares them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetCombatBuffFromBattleObject : ValueFunctionBase
    {
        public ValueFunctionGetCombatBuffFromBattleObject()
        {
            contract.label = "Get Combat Buff From BattleObject";
            contract.AddText("Return the combat buff ");
            contract.AddRequirement<string>("Buff Name");
            contract.AddText(" from ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(".");
            contract.deliverType = typeof(BattleBuff);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var buffName = await Extract<string>(vars, 0, context);
            var obj = await Extract<BattleObject>(vars, 1, context);
            // Each ?. can end the chain early. A null object, or an object with no BuffComponent,
            // yields null instead of throwing, and GetBuffByID is reached only when both exist.
            return obj?.Get<BuffComponent>()?.GetBuffByID(buffName);
        }

        public override string GetTypeName()
        {
            return "GetCombatBuffFromBattleObject";
        }
    }
}
