/*
 * Script action that rolls whether the player gains casting experience for a spell school. On
 * success it queues the reward as a delayed gain on the school's stat, through AddDelay, rather
 * than granting it at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionAttemptGainSpellSchoolExp : ActionBase {

		public ActionAttemptGainSpellSchoolExp()
		{
			contract.label = "Player attempts to gain casting EXP for a spell school";

			contract.AddText("Add Casting EXP for");
			contract.AddRequirement<School>("Spell School");
			contract.AddText(".");
		}

		public override string GetTypeName() => "PlayerGainsCastingEXPForASpellSchool";

		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			School school = await Extract(args, 0, triggerContext, School.Fire);

			MagicProgressionConfig config = MagicProgressionConfig.Config;
			// Only the first entry of the configured gain data is used for the reward amount.
			MagicXPGainData gainData = config.xpGainData[0];
			
			float chance = config.xpOnCastChance;

			int PCCreativity = (int)Game.Instance.player.GetTotalStatValue(Stat.Creativity);
			int PCScholarship = (int)Game.Instance.player.GetTotalStatValue(Stat.Scholarship);

			// Integer division counts only whole hundreds of the stat: Creativity 250 gives 2
			// times the configured bonus, while 99 adds nothing.
			float bonusChanceFromCreativeExp =
				(PCCreativity / 100) * config.xpOnCastingChanceCreativeBonus;
			float bonusChanceFromStudiousExp =
				(PCScholarship / 100) * config.xpOnCastingChanceStudiousBonus;

			chance = Mathf.Min(chance + bonusChanceFromCreativeExp + bonusChanceFromStudiousExp, 100);

			// The gain goes ahead when the capped chance is at least the roll. For example, a
			// chance of 30 against a roll of 45 returns without experience.
			if (chance < utility.d100()) {
				return;
			}

			int xpAmount = Game.Instance.player.statExp.GetXPRewardAmount(school, gainData);
			Game.Instance.player.statExp.AddDelay(Game.GetStatFromSchool(school), xpAmount);
		}
	}
}
