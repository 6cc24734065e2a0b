/*
 * Builds a test grid holding one location for every pair of base environment and feature. x
 * follows the order of the environment enum and y the order of the feature enum, so the third
 * environment's second feature sits at (2,1).
 */
using Defiance;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class TestWorldGenerator : HeightMapGenerator
    {    
        /// <summary>
        /// random is not used. Keys already present in world are overwritten.
        /// </summary>
        public override Dictionary<Vector2Int,Location> GenerateHeightMap(System.Random random, Dictionary<Vector2Int,Location> world)
        {
            int x = 0;
            int y = 0;
            foreach (BaseEnvironments env in Enum.GetValues(typeof(BaseEnvironments)))
            {
                foreach (EnvironmentFeatures feature in Enum.GetValues(typeof(EnvironmentFeatures)))
                {
                    Location loc = new Location();
                    loc.x = x;
                    loc.y = y;
                    // Lava entries are stored as Plains, so that column repeats Plains with every
                    // feature.
                    if (env == BaseEnvironments.Lava)
                    {
                        loc.baseEnvironment = BaseEnvironments.Plains;
                    }
                    else
                    {
                        loc.baseEnvironment = env;
                    }            
                    loc.features = new List<EnvironmentFeatures>() { feature };
                    
                    world[new Vector2Int(x,y)] = loc;
                    y++;
                }
                x++; 
                // y goes back to 0 so each environment's column starts at the bottom row.
                y = 0;
            }

            return world;
        }
    }
}
