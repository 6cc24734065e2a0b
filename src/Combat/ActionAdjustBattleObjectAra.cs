/*
 * Script action that changes a battle object's Ara by a signed amount, handing the value and the
 * trigger context to BattleObject.AdjustAra. The object is argument 0 and the value is argument 1,
 * with 0 as its fallback.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionAdjustBattleObjectAra : ActionBase
	{
		public ActionAdjustBattleObjectAra() {
			contract.label = "Adjust Battle Object Ara";
			contract.description = "Adjusts the Ara of a Battle Object by a given amount.";
			contract.AddText("Adjust ");
			contract.AddRequirement<BattleObject>("BattleObject");
			contract.AddText("'s Ara by ");
			contract.AddRequirement<int>("Value");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			BattleObject? battleObject = await Extract(args, 0, triggerContext, null as BattleObject);
			int value = await Extract(args, 1, triggerContext, 0);

			// A missing object is logged at medium severity and the adjustment is skipped.
			if (battleObject == null) {
				DLogger.Error("No BattleObject found here! Do we want to permit this action anyway, or require a check first?", ErrorSeverity.Medium);
				return;
			}
			
			await battleObject.AdjustAra(value, triggerContext);
		}
		public override string GetTypeName() => "AdjustBattleObjectAra";
	}
}
