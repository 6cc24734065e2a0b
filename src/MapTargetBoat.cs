/*
 * Map target for placing a boat from the player's inventory onto a water tile. The tooltip checks
 * the hovered tile for water, an existing boat and depth. The click handler repeats those checks,
 * reports the first failure as a notice and ends targeting. A click that passes every check moves
 * the boat and removes it from the inventory.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class MapTargetBoat: MapTarget
    {
        public Boat boat;
        private string successfulPlacementText;

        public MapTargetBoat(Boat boat, string successfulPlacementText)
        {
            this.boat = boat;
            this.successfulPlacementText = successfulPlacementText;
        }

        public override string GetToolTip()
        {
            Location location = HUDController.Instance.hexMapUI.GetLocationUnderMouse();

            // Checks run in a fixed order, so only the first failing reason is shown.
            if (!location.IsWaterTile)
            {
                return "Boat must be placed in water.";
            }
            if(location.boat != null)
            {
                return "There is already a boat here.";
            }
            if(boat.shallowsOnly && !location.IsShallowWater)
            {
                return "Water is too deep for this boat.";
            }

            // A valid tile shows its own tooltip.
            return location.GetToolTip();
        }

        public override string GetPrompt(Location location)
        {
            return location.NameAndPosition;
        }

        public override void HandleMapClick(Location location)
        {
            // Besides water, the click also requires the location to be outside.
            if(!location.isOutside || !location.IsWaterTile)
            {
                Game.Instance.Notice("Boat must be placed in water.", false);
                HUDController.Instance.hexMapUI.DeactivateMapTargeting();
                return;
            }

            if(location.boat != null)
            {
                Game.Instance.Notice("There is already a boat here.", false);
                HUDController.Instance.hexMapUI.DeactivateMapTargeting();
                return;
            }

            if (boat.shallowsOnly && !location.IsShallowWater)
            {
                Game.Instance.Notice("Water is too deep for this boat.", false);
                HUDController.Instance.hexMapUI.DeactivateMapTargeting();
                return;
            }

            // The boat is placed before it is removed from the inventory, and then the success
            // text passed to the constructor is shown.
            boat.UpdateLocation(location);
            Game.Instance.player.inventory.Remove(boat);
            Game.Instance.Notice(successfulPlacementText, false);
        }
    }
}
