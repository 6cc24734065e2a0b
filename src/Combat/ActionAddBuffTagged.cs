/*
 * Script action that adds one stack of a buff to a battle object while a tag is active on the
 * battle record. Requirements map to indices 0 (buff ID), 1 (target) and 2 (tag), and a damage
 * source is read from index 3.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionAddBuffTagged : ActionBase {
		public ActionAddBuffTagged() {

			contract.label = "Add Buff to Battle Object";
			contract.AddText("Add ");
			contract.AddRequirement<string>("Combat Buff");
			contract.AddText(" to ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(" tagged as ");
			contract.AddRequirement<string>("Tag");
			contract.AddText(".");
		}

		public override string GetTypeName() => "AddBuffTagged";


		public override async Task Execute(List<Evaluate> args, Context context) {
			string buffId = await Extract(args, 0, context, null as string);
			BattleObject? battleObject = await Extract(args, 1, context, null as BattleObject);
			string? tag = await Extract(args, 2, context, null as string);
			IDamageSource? source = await Extract(args, 3, context, null as IDamageSource);

			if (battleObject == null) {
				return;
			}

			BuffComponent? buffComponent = battleObject.Get<BuffComponent>();
	        
			if (buffComponent == null) {
				DLogger.Error("BattleObject " + battleObject.name + " does not have a BuffComponent", ErrorSeverity.High);
				return;
			}

			// The tag is set just before the buff is added and reverted straight after, so only
			// records made while adding this buff carry it, and later records go back to the
			// previous tag.
			await BattleRecordExtensions.RecordTag(context, tag);
			await buffComponent.AddBuffByID(buffId, 1, source);
			await BattleRecordExtensions.RevertToPreviousTag(context);
		}
	}
}
