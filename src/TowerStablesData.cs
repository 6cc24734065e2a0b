/*
 * Serializable petting settings: wellbeing gain range, animal-handling increase chance and
 * experience, duration in hours.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class TowerStablesData
    {
        public int minPettingWellbeingGain;
        public int maxPettingWellbeingGain;
        public int pettingHandleAnimalIncreaseChance;
        public int pettingHandleAnimalExpGain;
        public int pettingHoursDuration;
    }
}
