/*
 * Script action that gives a character one point of experience in a chosen stat through its
 * StatsManager. The character is argument 0 and the stat is argument 1, with Stat.None as the
 * fallback. A null character is logged and nothing is added.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionGainStatExp : ActionBase {
		public ActionGainStatExp() {

			contract.label = "Character Gains Stat Exp";
			
			contract.AddText("Add stat exp to ");
			contract.AddRequirement<Character>("Character");
			contract.AddText(" for stat");
			contract.AddRequirement<Stat>("Stat");
			contract.AddText(".");
		}

		public override string GetTypeName() => "CharacterGainsExpForStat";

		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			Character? character = await Extract(args, 0, triggerContext, null as Character);
			Stat stat = await Extract(args, 1, triggerContext, Stat.None);

			if (character == null) {
				DLogger.Error("Character was null when trying to give stat exp.");
				return;
			}

			Archmage.Stats.StatsManager stats = character.GetStats();
			// The amount is fixed at 1 per execution.
			stats.AddStatExp(stat, 1);
		}
	}
}
