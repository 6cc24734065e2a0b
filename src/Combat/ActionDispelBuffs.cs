/*
 * Script action that removes positive buffs from one battle object by calling DispelBuffs on its
 * BuffComponent. A missing object returns silently, and an object without a BuffComponent is
 * logged at high severity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionDispelBuffs : ActionBase {
		public ActionDispelBuffs() {

			contract.label = "Dispel positive buffs from Battle Object";
			contract.AddText("Dispel positive buffs from ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(".");
		}

		public override string GetTypeName() => "DispelBuffs";


		/// <summary>
		/// The object is the only requirement, so it is read from argument 0.
		/// </summary>
		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			BattleObject? battleObject = await Extract(args, 0, triggerContext, null as BattleObject);

			if (battleObject == null) {
				return;
			}

			BuffComponent? buffComponent = battleObject.Get<BuffComponent>();
	        
			if (buffComponent == null) {
				DLogger.Error("BattleObject " + battleObject.name + " does not have a BuffComponent", ErrorSeverity.High);
				return;
			}
	        
			await buffComponent.DispelBuffs();
		}
	}
}
