/*
 * Core-system script action that advances a buff's duration on a battle object by handing
 * DurationTurn and the context to BattleBuff.ProcessBuffDuration. The buff is argument 0 and the
 * object is argument 1.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionProcessBuffDuration : ActionBase {
		public ActionProcessBuffDuration() {

			contract.label = "Perform Turn End Buff Processing";
			contract.description = "(Core-system code)";
			contract.AddText("Process ");
			contract.AddRequirement<BattleBuff>("Battle Buff");
			contract.AddText(" on ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(".");
		}

		public override string GetTypeName() => "ProcessBuffDuration";


		public override async Task Execute(List<Evaluate> args, Context context) {
			BattleBuff? buff = await Extract(args, 0, context, null as BattleBuff);
			BattleObject battleObject = await Extract(args, 1, context, null as BattleObject);

			// A missing buff is logged at critical severity along with the context, and nothing is
			// processed.
			if (buff == null) {
				DLogger.Error($"Unable to process buff. No buff found. Context: {context}", ErrorSeverity.Critical);
				return;
			}
			
			await buff.ProcessBuffDuration(battleObject, CombatBuffValue.DurationTurn, context);
		}
	}
}
