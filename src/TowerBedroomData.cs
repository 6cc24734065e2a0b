/*
 * Serializable tower bedroom settings: ranges for sleep hours, health recovery and wellbeing gain,
 * a rested chance, and the cost, day range, wellbeing boost and nourishment range for treating
 * injuries.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class TowerBedroomData
    {
        public int minSleepHours;
        public int maxSleepHours;

        public int minSleepHealthRecovery;
        public int maxSleepHealthRecovery;

        public int minSleepWellbeingBoost;
        public int maxSleepWellbeingBoost;

        public int sleepRestedChance;

        public int treatInjuriesCost;
        public int minTreatInjuriesDays;
        public int maxTreatInjuriesDays;

        /// <summary>
        /// Percent by which infected part loss is reduced.
        /// </summary>
        public int infectedPartLossReductionPercent;

        public int treatInjuriesWellbeingBoost;

        public int minTreatInjuriesNourishment;
        public int maxTreatInjuriesNourishment;
    }
}
