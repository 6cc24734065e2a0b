/*
 * Hands out one shared DungeonRace object per DungeonRaceType, building each one lazily the first
 * time it is asked for and keeping it in a static dictionary for the rest of the process. The
 * Create overloads go through GetRace, which checks the cache and otherwise calls CreateInternal
 * to construct the concrete race class. Because instances are shared, any state held on a
 * DungeonRace is seen by every caller that asks for that type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.DungeonRaces
{
    #region DungeonRaceManager

    public class DungeonRaceManager
    {
        /// <summary>
        /// Cache keyed by race type. Only GetRace fills it and nothing here removes entries, so
        /// each type maps to a single instance.
        /// </summary>
        static Dictionary<DungeonRaceType, DungeonRace> dungeonRaces = new Dictionary<DungeonRaceType, DungeonRace>();

        /// <summary>
        /// Goblin and Spider map to themselves; every other value, Human included, resolves to the
        /// Human race.
        /// </summary>
        public static DungeonRace Create(DungeonRaceType race)
        {
            switch (race)
            {
                case DungeonRaceType.Goblin:
                {
                    return GetRace(DungeonRaceType.Goblin);
                }
                case DungeonRaceType.Spider:
                {
                    return GetRace(DungeonRaceType.Spider);
                }
                default:
                {
                    return GetRace(DungeonRaceType.Human);
                }
            }
        }

        /// <summary>
        /// Builds a fresh race object with no caching, and only GetRace calls it. A new race type
        /// needs a case here as well as in Create, or it falls through to DungeonRaceHuman.
        /// </summary>
        static DungeonRace CreateInternal(DungeonRaceType race)
        {
            switch (race)
            {
                case DungeonRaceType.Goblin:
                {
                    return new DungeonRaceGoblin();
                }
                case DungeonRaceType.Spider:
                {
                    return new DungeonRaceSpider();
                }
                default:
                {
                    return new DungeonRaceHuman();
                }
            }
        }

        public static DungeonRace Create(Race race)
        {
            switch (race.type)
            {
                case RaceType.Bandit:
                    break;
                case RaceType.Bat:
                    break;
                case RaceType.Boar:
                    break;
                case RaceType.Crocodon:
                    break;
                case RaceType.Deer:
                    break;
                case RaceType.Ettin:
                    break;
                case RaceType.Fox:
                    break;
                case RaceType.Fish:
                    break;
                case RaceType.Gargoyle:
                    break;
                case RaceType.Goblin:
                    break;
                case RaceType.Hare:
                    break;
                case RaceType.Hawk:
                    break;
                case RaceType.Human:
                    break;
                case RaceType.Polymorphs:
                    break;
                case RaceType.Scorpion:
                    break;
                case RaceType.Skeleton:
                    break;
                case RaceType.Slime:
                    break;
                case RaceType.Spider:
                    break;
                case RaceType.Wolf:
                    break;
            }
            return GetRace(DungeonRaceType.Human);
        }

        /// <summary>
        /// Returns the cached instance and creates and stores it on first use. Example: the first
        /// GetRace(Spider) builds a DungeonRaceSpider and adds it, and every later GetRace(Spider)
        /// returns that same object.
        /// </summary>
        public static DungeonRace GetRace(DungeonRaceType raceType)
        {
            if (dungeonRaces.ContainsKey(raceType))
            {
                return dungeonRaces[raceType];
            }
            else
            {
                DungeonRace dungeonRace = CreateInternal(raceType);
                dungeonRaces.Add(raceType, dungeonRace);
                return dungeonRace;
            }
        }
    }

    #endregion DungeonRaceManager
}
