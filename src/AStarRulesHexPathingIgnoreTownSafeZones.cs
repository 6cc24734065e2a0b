/*
 * Hex pathfinding rule that refuses any location found in the world's town safe zone list, so
 * routes are planned around those tiles.
 */
using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Archmage
{
    public class AStarRulesHexPathingIgnoreTownSafeZones : AStarRules
    {
        public List<Location> townSafeZones = new List<Location>();

        public AStarRulesHexPathingIgnoreTownSafeZones()
        {
            // Read once when the rule is built, replacing the empty list from the field
            // initializer.
            townSafeZones = Game.Instance.world.GetTownSafeZone();
        }

        public override bool IsValid(object node, object currentNode)
        {
            AStarNodeHexLocation locationNode = node as AStarNodeHexLocation;

            if (locationNode == null)
                return false;

            // Matching uses List.Contains, so it follows Location's equality.
            if (townSafeZones.Contains(locationNode.location))
                return false;

            return true;
        }
    }
}
