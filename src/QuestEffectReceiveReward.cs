/*
 * Claims a reward when run. The reward is either passed in directly, built from a gold amount, or
 * read by name from a quest variable on first execution.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectReceiveReward : QuestEffect
    {
        public string rewardName;
        public Reward reward;


        public QuestEffectReceiveReward(string rewardName)
        {
            this.rewardName = rewardName;
        }

        public QuestEffectReceiveReward(int gold)
        {
            this.reward = new Reward(gold);
        }

        public QuestEffectReceiveReward(Reward reward)
        {
            this.reward = reward;
        }

        public override void Execute(Quest quest)
        {
            if (this.reward == null)
            {
                // The reward read here is cached in the field, so later runs claim that same
                // object even if the quest variable changes.
                this.reward = quest.GetVariable<Reward>(rewardName);
            }

            this.reward.Claim();
        }
    }
}
