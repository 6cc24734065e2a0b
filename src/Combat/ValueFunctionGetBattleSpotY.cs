/*
 * Exposes a battle spot's y coordinate as an integer value. The constructor builds the readable
 * sentence around one GridSpot slot, and GetValue extracts that slot and reads position.y.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetBattleSpotY : ValueFunctionBase
    {
        public ValueFunctionGetBattleSpotY()
        {
            contract.label = "Get a Battle Spot's Y Position";
            contract.AddText("Get ");
            contract.AddRequirement<GridSpot>("Battle Spot");
            contract.AddText("'s Y position.");
            contract.deliverType = typeof(int);
        }

        /// <summary>
        /// Index 0 refers to the single GridSpot requirement that the constructor declares.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var spot = await Extract<GridSpot>(vars, 0, context);
            return spot.position.y;
        }

        public override string GetTypeName()
        {
            return "GetBattleSpotY";
        }
    }
}
