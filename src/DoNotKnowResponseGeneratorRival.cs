/*
 * Replaces the normal expert referral with a rival-specific reply when the target NPC is the
 * player's rival and the named quest is not yet complete. Otherwise the base order of preference
 * applies.
 */
using System.Collections.Generic;
using static Archmage.SubjectNounOptions;

namespace Archmage
{
    public class DoNotKnowResponseGeneratorRival : DoNotKnowResponseGenerator
    {
        public Character targetNPC;

        protected override void PickBestExpert(List<JobType> jobTypes)
        {
            if (targetNPC == Game.Instance.player.GetRival() && !QuestSystem.Instance.IsQuestComplete("0fd81f2b16f34b3caf38e828fe50864c"))
            {
                category = Category.DoNotKnowRival;
                contexts.Add(targetNPC);
                return;
            }
            base.PickBestExpert(jobTypes);
        }
    }
}
