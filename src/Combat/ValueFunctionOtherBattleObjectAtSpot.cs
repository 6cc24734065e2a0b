/*
 * Finds the spot in the scene's battle grid that contains a given battle object, then asks that
 * spot for its primary occupant relative to that object. The grid is scanned in key order until
 * the first match.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class ValueFunctionOtherBattleObjectAtSpot : ValueFunctionBase
    {
        public ValueFunctionOtherBattleObjectAtSpot()
        {
            contract.label = "Get Other BattleObject At Spot";
            contract.AddText("Get a battle object other than the given one in the same spot");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(" is located on.");
            contract.deliverType = typeof(BattleObject);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var obj = await Extract<BattleObject>(vars, 0, context);
            // A missing object returns null before the scene grid is read.
            if (obj == null) return null;
            var spots = SceneCombat.battle.grid.spots;
            GridSpot tilled = null;
            // The scan stops at the first spot whose battleObjectsHere contains the object. If the
            // object sits on no spot, tilled stays null and the method returns null.
            foreach (Vector3Int i in spots.Keys)
            {
                if (spots[i].battleObjectsHere.Contains(obj))
                {
                    tilled = spots[i];
                    break;
                }
            }

            // GetPrimary receives the original object, so the spot itself chooses which occupant
            // is returned.
            return tilled?.GetPrimary(obj);
        }

        public override string GetTypeName()
        {
            return "GetOtherBattleObjectAtSpot";
        }
    }
}
