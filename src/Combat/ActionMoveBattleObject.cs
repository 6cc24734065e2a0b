/*
 * Script action that force-moves a battle object to a grid spot, with the object as argument 0 and
 * the spot as argument 1. A missing object ends the action silently.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionMoveBattleObject : ActionBase
	{
		public ActionMoveBattleObject() {
			contract.label = "Move Battle Object";
			contract.description = "Move a Battle Object to the given grid spot.";
			contract.AddText("Move ");
			contract.AddRequirement<BattleObject>("BattleObject");
			contract.AddText(" to ");
			contract.AddRequirement<GridSpot>("Battle Spot");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			BattleObject? battleObject = await Extract(args, 0, triggerContext, null as BattleObject);
			GridSpot? spot = await Extract(args, 1, triggerContext, null as GridSpot);

			if (battleObject == null) {
				return;
			}

			// A null spot is recorded and dispatched as a collision with the grid edge instead of
			// a move, so ForceMove is not called and anything reacting to that record runs.
			if (spot == null) {
				CollideWithEdgeRecord record = new CollideWithEdgeRecord(battleObject);
				await record.RecordAndDispatch(triggerContext);
				return;
			}
			
			await battleObject.ForceMove(spot);
		}
		
		public override string GetTypeName() => "MoveBattleObject";
	}
}
