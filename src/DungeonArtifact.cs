/*
 * Builds a DungeonArtifact holding a short scenery description, either from a given name or by
 * picking one of eleven fixed descriptions at random.
 */
using System;
using Defiance;

namespace Archmage
{
    public class DungeonArtifact
    {
        /// <summary>
        /// Free-text description; stays null after the parameterless constructor until something
        /// sets it.
        /// </summary>
        public string name;

        public DungeonArtifact()
        {
        }

        public DungeonArtifact(string _name)
        {
            name = _name;
        }

        /// <summary>
        /// Draws one value from the Defiance helper and maps each of 0 through 10 to a fixed
        /// description. The checks are independent ifs, so at most one matches, and any value
        /// outside 0–10 leaves name null.
        /// </summary>
        public static DungeonArtifact CreateRandom(System.Random random)
        {
            DungeonArtifact artifact = new DungeonArtifact();
            System.Int32 worldseed = Defiance.utility.Random(random, 10);
            if (worldseed == 0)
            {
                artifact.name = "green moss";
            }
            if (worldseed == 1)
            {
                artifact.name = "crack in the wall dripping water";
            };
            if (worldseed == 2)
            {
                artifact.name = "many skeletons";
            };
            if (worldseed == 3)
            {
                artifact.name = "engraved brick";
            };
            if (worldseed == 4)
            {
                artifact.name = "rotting tables and chairs";
            };
            if (worldseed == 5)
            {
                artifact.name = "ruined cloth";
            };
            if (worldseed == 6)
            {
                artifact.name = "sickening stench";
            };
            if (worldseed == 7)
            {
                artifact.name = "muck everywhere";
            };
            if (worldseed == 8)
            {
                artifact.name = "loose rubble";
            };
            if (worldseed == 9)
            {
                artifact.name = "lit lantern";
            };
            if (worldseed == 10)
            {
                artifact.name = "rotting barrels";
            }
            return artifact;
        }
    }
}
