/*
 * Extends the soul's ethic values for the player. Changes to the chosen life goal ethic are scaled
 * up. Reaching the abundant tier needs a completed quest recorded for that ethic. High deception
 * or truth tiers shift what lying and telling the truth yield. After each successful change a
 * follow-on check compares the tier before and after, and BeBornAgain zeroes every vice while
 * virtues carry over.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Linq;

namespace Archmage
{
    public class PlayerSoul : Soul
    {
        private System.Collections.Generic.Dictionary<Ethic, Quest> abundantQuest =
            new System.Collections.Generic.Dictionary<Ethic, Quest>();

        [Design] public SoulTier soulSenseTierUnlock = SoulTier.Moderate;
        [Design] public int lifeGoalBonusPercentage = 20;
        /// <summary>
        /// These four modifiers are static, so every soul shares one value of each.
        /// </summary>
        [Design] public static int deceptionTruthPenalty = -10;
        [Design] public static int deceptionLyingBonus = 10;
        [Design] public static int truthfulLyingPenalty = -10;
        [Design] public static int truthfulTruthBonus = 10;

        public Ethic lifeGoal;

        public Ethic lifeGoalOpposite => pairs[lifeGoal];

        /// <summary>
        /// The tier is read before the base change so the follow-on check can compare it with the
        /// tier afterwards. The &amp;&amp; means the check runs only when the base call returned
        /// true.
        /// </summary>
        public override bool Affect(Ethic ethic, SoulEffect size)
        {
            var oldTier = GetSoulTier(ethic);
            bool result = base.Affect(ethic, size);
            return result &&
            CheckFollowOnAffects(ethic, oldTier);
        }

        public override bool AffectWithoutResistances(Ethic ethic, int amount)
        {
            var oldTier = GetSoulTier(ethic);
            bool result = base.AffectWithoutResistances(ethic, amount);
            return result && CheckFollowOnAffects(ethic, oldTier);
        }

        /// <summary>
        /// Returns true early when an abundant quest can be offered for this ethic, or when the
        /// tier did not change.
        /// </summary>
        private bool CheckFollowOnAffects(Ethic ethic, SoulTier oldTier)
        {
            if (IsAbundantQuestAvailable(ethic)) return true;
            var newTier = GetSoulTier(ethic);
            if (oldTier == newTier) return true;
            isTierAboveEquals(Ethic.Pride, SoulTier.Significant);
            var abundants =
                values.Keys.Where(x => IsVirtue(x))
                .All(x => isTierAboveEquals(x, SoulTier.Abundant));
            return true;
        }

        /// <summary>
        /// Only the life goal is scaled, and casting to int truncates toward zero. With a
        /// multiplier of 1.2, a change of 7 becomes 8.4 and then 8, and -7 becomes -8.
        /// </summary>
        protected override int AddBonus(Ethic ethic, int changeAmount)
        {
            if (ethic == lifeGoal)
            {
                float percent = 1 +
                    ExtensionMethodInt.ToPercent(lifeGoalBonusPercentage);
                changeAmount = (int)(changeAmount * percent);
            }
            return changeAmount;
        }

        /// <summary>
        /// No recorded quest, or one not yet completed, blocks the abundant tier whatever the base
        /// rules would say.
        /// </summary>
        protected override bool HasMetAbundantTierRequirements(Ethic ethic)
        {
            if (!abundantQuest.ContainsKey(ethic))
            {
                return false;
            }
            if (!abundantQuest[ethic].questCompleted)
            {
                return false;
            }
            return base.HasMetAbundantTierRequirements(ethic);
        }
        /// <summary>
        /// Deception is checked first, so a soul significant in both gets the lying bonus.
        /// TellTruth checks Truth first, so the same soul gets the truth bonus there.
        /// </summary>
        public int Lie()
        {
            if (isTierAboveEquals(Ethic.Deception, SoulTier.Significant)) return deceptionLyingBonus;
            if (isTierAboveEquals(Ethic.Truth, SoulTier.Significant)) return truthfulLyingPenalty;
            return 0;
        }
        public int TellTruth()
        {
            if (isTierAboveEquals(Ethic.Truth, SoulTier.Significant)) return truthfulTruthBonus;
            if (isTierAboveEquals(Ethic.Deception, SoulTier.Significant)) return deceptionTruthPenalty;
            return 0;
        }
        /// <summary>
        /// True only while no quest is recorded for the ethic and its value has reached the
        /// abundant threshold; once a quest is stored this stays false.
        /// </summary>
        private bool IsAbundantQuestAvailable(Ethic ethic)
        {
            // Only if it doens't already contain the quest
            if (abundantQuest.ContainsKey(ethic)) return false;
            // And only if it meets the tier above abundant
            if (values[ethic] < abundantTierThreshold) return false;
            return true;
        }
        public void BeBornAgain()
        {
            // Keys are copied to a list first so values can be written while looping.
            foreach (var key in values.Keys.ToList())
            {
                if (IsVice(key)) values[key] = 0;
            }
        }

        public bool HasSoulSense(Ethic ethic)
        {
            return isTierAboveEquals(ethic, soulSenseTierUnlock);
        }

        public Ethic GetHighestEthic()
        {
            // Sorting ascending and taking the last gives the highest value. OrderBy is stable, so
            // on a tie the key enumerated last wins, and Last throws when there are no keys.
            return values.Keys.OrderBy(x => values[x]).Last();
        }
    }
}
