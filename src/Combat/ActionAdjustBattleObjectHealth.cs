/*
 * Script action with a contract for adjusting a battle object's health. Execute reads the object
 * as argument 0 and an integer value as argument 1, with 0 as the value's fallback. It logs a
 * medium-severity error when the object is missing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionAdjustBattleObjectHealth : ActionBase
	{
		public ActionAdjustBattleObjectHealth() {
			contract.label = "Adjust Battle Object Health";
			contract.description = "Adjusts the health of a Battle Object by a given amount.";
			contract.AddText("Adjust ");
			contract.AddRequirement<BattleObject>("BattleObject");
			contract.AddText("'s health by ");
			contract.AddRequirement<int>("Value");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			BattleObject? battleObject = await Extract(args, 0, triggerContext, null as BattleObject);
			int value = await Extract(args, 1, triggerContext, 0);

			if (battleObject == null) {
				DLogger.Error("No BattleObject found here! Do we want to permit this action anyway, or require a check first?", ErrorSeverity.Medium);
				return;
			}
		}

		public override string GetTypeName() => "AdjustBattleObjectHealth";
	}
}
