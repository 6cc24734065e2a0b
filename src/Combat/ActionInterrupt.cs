using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	/// <summary>
	/// Only removes the charging buff; any other effects of an interrupt come from that buff's own
	/// process functions.
	/// </summary>
	public class ActionInterrupt : ActionBase {
		public ActionInterrupt() {

			contract.label = "Interrupt BattleObject";
			contract.description = "Interrupts a battle object that is charging up an attack. If the battle-object isn't " +
			                       "charging up an attack, does nothing.";
			contract.AddText("Interrupt ");
			contract.AddRequirement<BattleObject>("BattleObject");
			contract.AddText(".");
		}


		public override async Task Execute(List<Evaluate> args, Context context) {
			var battleObject = await Extract(args, 0, context, null as BattleObject);
			// A missing battle object is logged as high severity and the action stops.
			if (battleObject == null) {
				DLogger.Error("No battleObject provided to Interrupt.", ErrorSeverity.High, ProcessTag.Combat);
				return;
			}

			// Remove the charging buff
			var buffComponent = battleObject.Get<BuffComponent>();
			// A unit with no BuffComponent is left unchanged and nothing is logged.
			if (buffComponent != null) {
				buffComponent.RemoveBuff(BattleBuffManager.ChargingBuff);
			}

			// The rest of the functionality should be in the charging buff's process functions.
			// We want things like "wakes sleeping units" and "deals damage to charging it" to be
			// buff-based, not baked into the Interrupt action.
		}

		public override string GetTypeName() => "Interrupt";
	}
}
