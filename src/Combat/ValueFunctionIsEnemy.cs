/*
 * Tells whether a battle object belongs to an enemy team by asking its team.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionIsEnemy : ValueFunctionBase
    {
        public ValueFunctionIsEnemy()
        {
            contract.label = "is an enemy";
            contract.AddText("Is ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(" an enemy.");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var obj = await Extract<BattleObject>(vars, 0, context);
            // Null-conditional access plus ?? means a null object, or an object with no team,
            // reads as not an enemy and returns false instead of throwing.
            return obj?.team?.IsEnemy() ?? false;
        }

        public override string GetTypeName()
        {
            return "IsEnemy";
        }
    }
}
