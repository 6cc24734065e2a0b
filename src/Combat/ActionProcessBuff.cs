/*
 * Core-system script action that runs a buff's processing on a battle object, passing
 * CombatBuffValue.DurationTurn and the context to BattleBuff.ProcessBuff. The buff is argument 0
 * and the object is argument 1.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionProcessBuff : ActionBase {
		public ActionProcessBuff() {

			contract.label = "Perform Turn Start Buff Processing";
			contract.description = "(Core-system code)";
			contract.AddText("Process ");
			contract.AddRequirement<BattleBuff>("Battle Buff");
			contract.AddText(" on ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(".");
		}

		public override string GetTypeName() => "ProcessBuff";


		/// <summary>
		/// Uses the same requirement layout as ActionProcessBuffDuration but calls ProcessBuff
		/// instead of ProcessBuffDuration.
		/// </summary>
		public override async Task Execute(List<Evaluate> args, Context context) {
			BattleBuff buff = await Extract(args, 0, context, null as BattleBuff);
			BattleObject battleObject = await Extract(args, 1, context, null as BattleObject);

			// Handle effects at their turn start
			await buff.ProcessBuff(battleObject, CombatBuffValue.DurationTurn, context);
		}
	}
}
