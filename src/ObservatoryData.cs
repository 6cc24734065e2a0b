/*
 * Serializable settings for observatory tower height requirement and hex reveal distances.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class ObservatoryData
    {
        public int towerHeightRequirement;
        public int baseHexDistanceReveal;
        public int additionalRevealDistancePerHeight;
    }
}
