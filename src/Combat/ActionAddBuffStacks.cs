/*
 * Script action that adds a chosen number of stacks of a buff to a battle object through its
 * BuffComponent. Contract requirements map to argument indices 0 to 2 in Execute, and 0 is passed
 * to Extract as the fallback for the stack count.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionAddBuffStacks : ActionBase {
		public ActionAddBuffStacks() {

			contract.label = "Add Buff Stacks to Battle Object";
			contract.AddText("Add ");
			contract.AddRequirement<string>("Combat Buff");
			contract.AddText(" with ");
			contract.AddRequirement<int>("Stacks");
			contract.AddText(" stacks to ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(".");
		}

		public override string GetTypeName() => "AddBuffStacks";


		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			string buffId = await Extract(args, 0, triggerContext, null as string);
			int? stacks = await Extract(args, 1, triggerContext, 0);
			BattleObject? battleObject = await Extract(args, 2, triggerContext, null as BattleObject);
			IDamageSource? source = await Extract(args, 3, triggerContext, null as IDamageSource);

			// Zero stacks end the action before the target is checked, so no missing-component
			// error is logged in that case.
			if (stacks == 0) {
				return;
			}
			if (battleObject == null) {
				return;
			}

			BuffComponent? buffComponent = battleObject.Get<BuffComponent>();

			if (buffComponent == null) {
				DLogger.Error("BattleObject " + battleObject.name + " does not have a BuffComponent", ErrorSeverity.High);
				return;
			}
	            
			// The count is passed on as given; negative values are not filtered here.
			await buffComponent.AddBuffByID(buffId, stacks.Value, source);
		}
	}
}
