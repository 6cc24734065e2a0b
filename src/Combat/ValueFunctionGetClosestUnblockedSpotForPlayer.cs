/*
 * Asks the grid that a spot belongs to for the closest unblocked spot for the player, using the
 * extracted spot as the target.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetClosestUnblockedSpotForPlayer : ValueFunctionBase
    {
        public ValueFunctionGetClosestUnblockedSpotForPlayer()
        {
            contract.label = "Get Closest Unblocked Spot for Player";
            contract.AddText("Get Closest Unblocked Spot for Player with a target of ");
            contract.AddRequirement<GridSpot>("Spot");
            contract.AddText(".");
            contract.deliverType = typeof(GridSpot);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            GridSpot spot = await Extract<GridSpot>(vars, 0, context);
            // The grid is taken from the spot itself and not from the scene-wide battle, so each
            // spot is searched on its own grid. Whatever GetClosestUnblockedSpotForPlayer returns
            // is passed back unchanged.
            return spot.grid.GetClosestUnblockedSpotForPlayer(spot);
        }

        public override string GetTypeName()
        {
            return "GetClosestUnblockedSpotForPlayer";
        }
    }
}
