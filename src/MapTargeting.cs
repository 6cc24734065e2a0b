/*
 * Tracks one map-targeting session. Activate turns it on, records which locations lie within hex
 * range of the player's current location and shows the prompt. SetTarget supplies the MapTarget
 * that answers tooltips, prompts and clicks. Deactivate hides the prompt. Both toggles queue a hex
 * map UI update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;

namespace Archmage
{
    public class MapTargeting
    {
        private bool active;
        private MapTarget targetData;
        private List<Location> locationsInRange;

        public void Activate(int hexRange)
        {
            active = true;
            // The range list is a snapshot taken here; within this class it is filled only by
            // Activate.
            locationsInRange = Game.Instance.world.GetLocationsInRange(Game.Instance.player.currentLocation, hexRange, false, false, true);
            HUDController.QueueUpdates(UIUpdate.HexMap);
            HUDController.Instance.mapTargetingPrompt.SetActive(true);
        }

        public void Deactivate()
        {
            active = false;
            HUDController.QueueUpdates(UIUpdate.HexMap);
            HUDController.Instance.mapTargetingPrompt.SetActive(false);
        }

        public void SetTarget(MapTarget newTarget)
        {
            targetData = newTarget;
        }

        public bool IsActive()
        {
            return active;
        }

        public string GetToolTip()
        {
            return targetData?.GetToolTip() ?? string.Empty;
        }

        /// <summary>
        /// Needs Activate to have run, since locationsInRange is only filled there.
        /// </summary>
        public bool IsInRange(Location location)
        {
            return locationsInRange.Contains(location);
        }

        /// <summary>
        /// No range check is made here; the clicked location goes straight to the target set by
        /// SetTarget.
        /// </summary>
        public void HandleMapClick(Location location)
        {
            targetData.HandleMapClick(location);
        }

        public void SetTargetingPrompt()
        {
            string promptText = string.Empty;

            Location location = HUDController.Instance.hexMapUI.GetLocationUnderMouse();

            // A null location, or one outside the range snapshot, shows "Out of Range" instead of
            // asking the target for a prompt.
            if (location == null || !IsInRange(location))
            {
                promptText = "Out of Range";
            }
            else
            {
                promptText = targetData.GetPrompt(location);
            }

            HUDController.Instance.mapTargetingText.text = promptText;
        }
    }
}
