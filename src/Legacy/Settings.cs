/*
 * Static tuning values for the legacy system. They cover the weighted outcome table and modifiers
 * that grow rival scores, the per-score minimum rolls and catch-up thresholds, the stat lists and
 * percentage weights for the player's scores, and the rival update schedule.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage.Legacy
{
    [System.Serializable]
    public class Settings
    {
        /// <summary>
        /// Base weights add up to 100. The chosen outcome's range is added to the base of 100 in
        /// GetAdjustment, so Better adds 5 to 10 and SignificantlyWorse takes away 15 to 20.
        /// </summary>
        public static List<LegacyScoreAdjustment> LegacyScoreAdjustments = new List<LegacyScoreAdjustment>()
        {
            new LegacyScoreAdjustment()
            {
                name = "Better",
                oddsToGet = 45,
                adjustmentRange = new Range(5, 10)
            },
            new LegacyScoreAdjustment()
            {
                name = "SignificantlyBetter",
                oddsToGet = 5,
                adjustmentRange = new Range(15, 20)
            },
            new LegacyScoreAdjustment()
            {
                name = "Worse",
                oddsToGet = 45,
                adjustmentRange = new Range(-10, -5)
            },
            new LegacyScoreAdjustment()
            {
                name = "SignificantlyWorse",
                oddsToGet = 5,
                adjustmentRange = new Range(-20, -15)
            }
        };
        /// <summary>
        /// Keys must match the outcome names above, since GetRandomAdjustment looks these
        /// dictionaries up by name. For the score a rival excels in, Better weighs 50 and Worse 40.
        /// </summary>
        public static Dictionary<string, int> LegacyScoreExcelsAdjustments = new Dictionary<string, int>()
        {
            { "Better", 5 },
            { "SignificantlyBetter", 5 },
            { "Worse", -5 },
            { "SignificantlyWorse", -5 }
        };

        /// <summary>
        /// For the score a rival struggles in, Better weighs 40, SignificantlyBetter 0 and Worse
        /// 50.
        /// </summary>
        public static Dictionary<string, int> LegacyScoreStrugglesAdjustments = new Dictionary<string, int>()
        {
            { "Better", -5 },
            { "SignificantlyBetter", -5 },
            { "Worse", 5 },
            { "SignificantlyWorse", 5 }
        };

        /// <summary>
        /// For the score the player gained most in, Better weighs 40, SignificantlyBetter 0, Worse
        /// 55 and SignificantlyWorse keeps 5.
        /// </summary>
        public static Dictionary<string, int> LegacyScorePlayersLargestIncreaseAdjustments = new Dictionary<string, int>()
        {
            { "Better", -5 },
            { "SignificantlyBetter", -5 },
            { "Worse", 10 },
            { "SignificantlyWorse", 0 }
        };

        /// <summary>
        /// GetAdjustment rolls the floor for each rival score change from these ranges, even when
        /// the player gained nothing; each score type needs an entry.
        /// </summary>
        public static Dictionary<string, Range> LegacyScoreMinimumRanges = new Dictionary<string, Range>()
        {
            { LegacyScoreType.BaseLegacy, new Range(0, 30) },
            { LegacyScoreType.Renown, new Range(0, 10) },
            { LegacyScoreType.Power, new Range(0, 40) },
            { LegacyScoreType.Affluence, new Range(0, 50) },
        };

        /// <summary>
        /// Compared, after ToPercent, with the rival's gap divided by the player's gain in that
        /// score.
        /// </summary>
        public const int RivalCatchupIfDistanceFromPlayerInPercent = 200;
        public static Range RivalCatchupIfFarBehindIncrease = new Range(180, 220); //This range is how much we boost our rival's score 
        public const int RivalCatchupIfFarBehindChance = 30; //This is the percentage chance that we'll boost a rival that is far behind
        
        public static readonly List<Stat> coreStats = new List<Stat>()
        {
            Stat.Athletics,
            Stat.Craft,
            Stat.Creativity,
            Stat.HandleAnimal,
            Stat.Perception,
            Stat.Persuasion,
            Stat.Scholarship,
            Stat.Stealth,
            Stat.Strength,
            Stat.Survival,
        };

        public static readonly List<Stat> secondaryStats = new List<Stat>()
        {
            Stat.Jump, Stat.Climb, Stat.Run, Stat.DetectTrap, Stat.MovementSpeed, Stat.Hunting, Stat.Fishing, Stat.Dodge
        };
        /// <summary>
        /// The first update comes this delay after Initialize, and later updates step by one month
        /// interval.
        /// </summary>
        public static readonly ulong RivalLegaciesDelayUntilFirstUpdate = WorldDate.minutesPerWeek;
        public static readonly ulong RivalLegaciesUpdateInterval = WorldDate.minutesPerMonth;
        
        /// <summary>
        /// The prestige and net worth weights feed the affluence score; the total stat value and
        /// spell experience weights feed the power score.
        /// </summary>
        public const float prestigeStatPercentage = 1000;
        public const float netWorthPercentage = 30;
        public const float totalStatValuesPercentage = 100;
        public const float totalSpellExpPercentage = 20;
        public const float percentageOfRenownScoreToLegacyScore = 45;
        public const float percentageOfAffluenceScoreToLegacyScore = 15;
        public const float percentageOfPowerScoreToLegacyScore = 30;

        public const int TownRegardMin = 0;
        public const int TownRegardMax = 99999;
    }
}
