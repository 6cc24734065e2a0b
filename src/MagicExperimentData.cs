/*
 * Serializable settings for magic experiments: ranges for experience gain and hours spent, chances
 * for random and positive events, and paired chances and amounts for outcomes such as inspiration,
 * breakthroughs, gold found, hurt, knockout days and being carried away.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class MagicExperimentData
    {
        /// <summary>
        /// Bounds come in min/max pairs; nothing here enforces min &lt;= max.
        /// </summary>
        public int minXpGain;
        public int maxXpGain;
        public int minHours;
        public int maxHours;
        
        public float minXpPercentChance;
        public float maxCreativityBoostPercent;

        public float randomEventChance;
        public float positiveEventChance;

        public float lesserCreativeInspirationChance;
        public float lesserCreativeInspirationXpPercent;
        
        public float greaterCreativeInspirationChance;
        public float greaterCreativeInspirationXpPercent;

        public float magicalBreakthroughChance;
        public int magicalBreakthroughBonusXp;

        public float getSlightlyRichChance;
        public int getSlightlyRichMinGold;
        public int getSlightlyRichMaxGold;

        public float getHurtChance;
        public int getHurtMinHp;
        public int getHurtMaxHp;

        public float getInjuredChance;

        public float getStinkyChance;

        public float getKnockedOutChance;
        public int getKnockedOutDurationDays;

        public float getCarriedAwayChance;
    }
}
