/*
 * Applies fixed stat changes when a character reaches one of a set of milestone ages.
 * ProcessBirthday reads the character's current age and looks it up in a static table keyed by
 * age; only an exact key match fires OnMajorBirthday and then that age's stat adjustments.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage {
    public class BirthdayLogic {
        /// <summary>
        /// Keys are ages and values are stat deltas applied when that exact age is reached. Rows
        /// are not summed: at 60 a character gets only the 60 row, which is six -5 changes and two
        /// +5 changes.
        /// </summary>
        [Design] public static SortedDictionary<int, Dictionary<Stat, int>> majorBirthdayStatModifications = new SortedDictionary<int, Dictionary<Stat, int>> {
            { 20, new Dictionary<Stat, int> { {Stat.Athletics, 5}, {Stat.Strength, 5} } },
            { 30, new Dictionary<Stat, int> { {Stat.Persuasion, 5}, {Stat.Perception, 5} } },
            { 40, new Dictionary<Stat, int> { {Stat.Persuasion, 5}, {Stat.Perception, 5} } },
            { 50, new Dictionary<Stat, int> { {Stat.Athletics, -5}, {Stat.Strength, -5}, {Stat.Persuasion, 5}, {Stat.Perception, 5} } },
            { 60, new Dictionary<Stat, int> { {Stat.Athletics, -5}, {Stat.Strength, -5}, {Stat.BladedWeapon, -5}, {Stat.BluntWeapon, -5}, {Stat.RangedWeapon, -5}, {Stat.Stealth, -5}, {Stat.Persuasion, 5}, {Stat.Perception, 5} } },
            { 70, new Dictionary<Stat, int> { {Stat.Athletics, -5}, {Stat.Strength, -5}, {Stat.BladedWeapon, -5}, {Stat.BluntWeapon, -5}, {Stat.RangedWeapon, -5}, {Stat.Stealth, -5}, {Stat.Perform, -5}, {Stat.Persuasion, 5}, {Stat.Perception, 5} } }
        };

        public static void ProcessBirthday(Character character) {
            // Age 35 matches no key and does nothing. Age 50 calls OnMajorBirthday first, then
            // lowers Athletics and Strength by 5 and raises Persuasion and Perception by 5.
            int age = character.GetAge();
            bool lastBirthday = majorBirthdayStatModifications.ContainsKey(age);
            if (lastBirthday) {
                character.OnMajorBirthday();
                if (lastBirthday) {
                    foreach (var kvp in majorBirthdayStatModifications[age]) {
                        Stat stat = kvp.Key;
                        int modifier = kvp.Value;
                        character.AdjustStat(stat, modifier);
                    }
                }
            }
        }
    }
}
