/*
 * Grants magic XP in one school, either at once or as delayed XP, using the configured gain data
 * when it exists.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectGainXP : QuestEffect
	{
		public School school;
		public XPGainType rewardType;
		public int xp;
		public bool delay;

		public QuestEffectGainXP(School school, XPGainType rewardType, int xp, bool delay) : base()
		{
			this.school = school;
			this.rewardType = rewardType;
			this.xp = xp;
			this.delay = delay;
		}

		public override void Execute(Quest quest)
		{
			MagicXPGainData data = null;
			// rewardType indexes the configured gain table. When the index is past the end, the
			// fixed xp field is used instead: with 3 entries, index 3 falls back to xp.
			if (MagicProgressionConfig.Config.xpGainData.Count - 1 >= (int)rewardType)
			{
				data = MagicProgressionConfig.Config.xpGainData[(int)rewardType];
			}

			if (data != null)
			{
				if (delay)
				{
					int num = Game.Instance.player.statExp.GetXPRewardAmount(school, data);
					Game.Instance.player.statExp.AddDelay(school, num);
				}
				else
				{
					Game.Instance.player.statExp.Add(school, data, false);
				}
			}
			else
			{
				if (delay)
				{
					Game.Instance.player.statExp.AddDelay(school, xp);
				}
				else
				{
					Game.Instance.player.statExp.Add(school, (float)xp, false);
				}
			}
		}
	}
}
