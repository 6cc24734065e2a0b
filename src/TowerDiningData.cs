/*
 * Serializable dining settings: price surcharges, wellbeing increase and decrease percentages, and
 * meal duration in hours.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class TowerDiningData
    {
        public float percentSurcharge;
        public float portalPercentSurcharge;
        public float percentWellbeingIncreaseBoost;
        public float percentWellbeingDecreaseReduction;
        public int hoursToEat;
    }
}
