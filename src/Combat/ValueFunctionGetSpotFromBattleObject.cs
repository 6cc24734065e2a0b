/*
 * Finds the grid spot that holds a given battle object, searching the grid of the scene's current
 * battle.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetSpotFromBattleObject : ValueFunctionBase
    {
        public ValueFunctionGetSpotFromBattleObject()
        {
            contract.label = "Get Spot From BattleObject";
            contract.AddText("Get Spot from BattleObject ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(".");
            contract.deliverType = typeof(GridSpot);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var obj = await Extract<BattleObject>(vars, 0, context);
            // The null check runs before the scene is touched, so a missing object returns null
            // without reading SceneCombat.
            if (obj == null) return null;
            // The lookup uses SceneCombat.battle and nothing from context, so it always searches
            // the scene's battle grid.
            return SceneCombat.battle.grid.GetSpotWithBattleObject(obj);
        }

        public override string GetTypeName()
        {
            return "GetSpotFromBattleObject";
        }
    }
}
