/*
 * Holds a minimum and a maximum world time and picks a random time between them. Both ends are
 * first converted to the requested time type, so the result is in that unit.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Range between two world times.
    /// </summary>
    public class WorldTimeRange
    {
        [Design]
        WorldTime worldTimeMin;
        [Design]
        WorldTime worldTimeMax;

        public WorldTimeRange(WorldTime worldTimeMin, WorldTime worldTimeMax)
        {
            this.worldTimeMin = worldTimeMin;
            this.worldTimeMax = worldTimeMax;
        }
        /// <summary>
        /// Each end may use its own time type; GetRandomTime converts both to one type.
        /// </summary>
        public WorldTimeRange(int timeMin, TimeType typeMin,int timeMax, TimeType typeMax)
        {
            worldTimeMin = new WorldTime(timeMin, typeMin);
            worldTimeMax = new WorldTime(timeMax, typeMax);
        }

        public WorldTime GetRandomTime(Random random, TimeType type )
        {
            Range range = new Range(worldTimeMin.GetTime(type), worldTimeMax.GetTime(type));
            return new WorldTime(range.GetRandomInt(random), type);
        }
        
    }


}
