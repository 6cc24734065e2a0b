/*
 * Keeps StatData instances in a static dictionary keyed by the type argument given to Register,
 * and a new entry replaces any earlier one for the same key. Get indexes the dictionary and
 * delegates to GetAmount, throwing KeyNotFoundException for an unregistered type. Find scans the
 * values, matching GetName without regard to case, and returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage.Combat
{
    public class Stats
    {
        private static Dictionary<Type, StatData> stats = new Dictionary<Type, StatData>();

        public static int Get<T>(BattleObject battleObject, Character character, Archmage.DataStructure.Context context) where T : StatData => stats[typeof(T)].GetAmount(battleObject, character, context);
        public static int Get(Type type, BattleObject battleObject, Character character, Archmage.DataStructure.Context context) => stats[type].GetAmount(battleObject, character, context);

        public static StatData Find(string statName) => stats.Values.Where(x => x.GetName().Equals(statName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        /// <summary>
        /// Appends "Stat" to the enum text, so Stat.BattleStartAP searches for "BattleStartAPStat".
        /// </summary>
        public static StatData Find(Stat statName) => Find(statName.ToString() + "Stat");

        public static void Register<T>(T stat) where T : StatData => stats[typeof(T)] = stat;

        public static List<StatData> GetAllStats() => stats.Values.ToList();

        public static void DisposeTemplates() => stats.Clear();
    }
}
