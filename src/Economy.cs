using System;
using System.Collections.Generic;

namespace Archmage {
    public static class Economy {

        //Any changes to this value should be balanced against the Settlement building max values
        public static readonly int EconPointPerProduction = 1;
        /// <summary>
        /// Production and trade each add one point and a failure takes one away, so one success and
        /// one failure net to zero.
        /// </summary>
        public static readonly int EconPointsPerTrade = 1;
        public static readonly int EconPointsPerFail = -1;

        public static readonly int ValuePerNourishment = 3;
        public static readonly int ValuePerWellbeing = 20;
        public static readonly int ValuePerSkillPoint = 30;
        public static readonly int ValuePerSpellSchool = 100;
        public static readonly int ValuePerSpellEffectPercent = 1;
        public static readonly int ValuePerRacePercent = 2;

        public static readonly int DayWage = 12;
        
        //When you sell your goods or services, not everyone is willing to pay you full price
        //This represents some sort of overhead that removes value from the productive economy with every transaction
        public static readonly float sellModifier = 0.5f;

        // Range of prosperity levels
        public static readonly Range DestituteRange = new Range(0, 9);
        /// <summary>
        /// Together with DestituteRange the bands cover 0 to 100 with no gaps or overlaps: 9/10,
        /// 24/25, 74/75 and 89/90 are the boundaries.
        /// </summary>
        public static readonly Range PoorRange = new Range(10, 24);
        public static readonly Range AverageRange = new Range(25, 74);
        public static readonly Range ProsperousRange = new Range(75, 89);
        public static readonly Range BoomingRange = new Range(90, 100);		

        /// <summary>
        /// Each cap belongs to the band of the same name, rising from 4 buildings when destitute to
        /// 15 when booming.
        /// </summary>
        public static readonly int DestituteBuildingMax = 4;
        public static readonly int PoorBuildingMax = 6;
        public static readonly int AverageBuildingMax = 10;
        public static readonly int ProsperousBuildingMax = 12;
        public static readonly int BoomingBuildingMax = 15;

        //These represent the economic value of one skill point, and really should represent the benefit at the first point of the skill, not necessarily the last
        //Or perhaps balanced in reference to Arcane
        public static Dictionary<Stat, int> statValues = new Dictionary<Stat, int>();

        static Economy() {
            statValues[Stat.Stealth] = 20;
            statValues[Stat.Weapons] = 20;
            statValues[Stat.BladedWeapon] = 20;
            statValues[Stat.BluntWeapon] = 20;
            statValues[Stat.RangedWeapon] = 20;
            statValues[Stat.Perception] = 20;
            statValues[Stat.Persuasion] = 20;
            statValues[Stat.Athletics] = 20;
            statValues[Stat.Strength] = 20;
            statValues[Stat.Scholarship] = 20;
            statValues[Stat.Craft] = 20;
            statValues[Stat.Enchanting] = 20;
            statValues[Stat.HandleAnimal] = 20;
            statValues[Stat.Perform] = 20;
            statValues[Stat.Survival] = 20;
            statValues[Stat.Fishing] = 20;
            statValues[Stat.Creativity] = 20;
            statValues[Stat.Cooking] = 20;

            //These can each be considered a skill, but the total economic value should be added to whatever goods require crafting
            statValues[Stat.CraftPotion] = 15;
            statValues[Stat.CraftAlcohol] = 15;
            statValues[Stat.CraftWeapon] = 15;
            statValues[Stat.CraftArmor] = 15;
            statValues[Stat.CraftJewelry] = 15;
            statValues[Stat.CraftTailoring] = 15;
            statValues[Stat.Cooking] = 15;

            statValues[Stat.Run] = 30;

            // Resistances are worth 1 to 3 per point, far below skills at 15 to 20. For example,
            // 10 points of poison resistance are worth 30.
            statValues[Stat.ResistancePoison] = 3;
            statValues[Stat.ResistanceBleed] = 2;
            statValues[Stat.ResistanceFear] = 1;
            statValues[Stat.ResistanceAlcohol] = 1;
            statValues[Stat.ResistanceHeat] = 2;
            statValues[Stat.ResistanceCold] = 2;

            statValues[Stat.BloodAlcohol] = 15;
            statValues[Stat.Stress] = 50;

            statValues[Stat.Attire] = 30;
            statValues[Stat.FirstImpression] = 30;
            statValues[Stat.Grinding] = 15;
            statValues[Stat.CastStamina] = 100;
            statValues[Stat.Accuracy] = 30;
            statValues[Stat.Armor] = 60;
            statValues[Stat.MagicalArmor] = 60;
            statValues[Stat.Arcane] = 50;

            //Total for elemental resistance of all elements is 200, so balance against arcane resist
            statValues[Stat.Ice] = 50;
            // One point in each of the four elements costs 200, four times a single point of
            // Arcane at 50.
            statValues[Stat.Earth] = 50;
            statValues[Stat.Fire] = 50;
            statValues[Stat.Storm] = 50;

            statValues[Stat.MovementSpeed] = 75;
            // Mana stats are the highest-valued entries at 250, five times Arcane.
            statValues[Stat.ManaGainedPerRound] = 250;
            statValues[Stat.MaxMana] = 250;
		}

        /// <summary>
        /// Gives the value of one point of a stat. Stats missing from the table return 9999, far
        /// above the highest listed value of 250.
        /// </summary>
        public static float ValueOfStat(Stat stat) {
            if (statValues.ContainsKey(stat)) {
                return statValues[stat];
            } else {
                return 9999f;
            }
        }
    }
}
