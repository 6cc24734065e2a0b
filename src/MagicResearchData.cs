/*
 * Serializable settings for magic research: experience and day ranges plus a cap on scholarship
 * time reduction.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class MagicResearchData
    {
        public int minXpGain;
        public int maxXpGain;
        public int minDays;
        public int maxDays;
        public float maxScholarshipTimeReductionPercent;
    }
}
