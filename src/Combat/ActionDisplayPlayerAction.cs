/*
 * Script action that first calls DispatchPost on every BattleObjectDied record in the battle
 * strand. It then renders the player's action with a PlayerActionRenderer built from the caller
 * context (argument 0) and the current context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionDisplayPlayerAction : ActionBase
	{
		public ActionDisplayPlayerAction() {
			contract.label = "Display Player Action in Battle";
			contract.description = "";
		}

		public override async Task Execute(List<Evaluate> args, Context context) {
			Context callerContext = await Extract(args, 0, context, null as Context);
			// ToList copies the death records, so dispatching walks a fixed snapshot even if the
			// strand's record list changes meanwhile.
			List<BattleObjectDied> deadThings = (await context.Get<ValueFunctionBattleStrand, BattleStrand>()).battleRecords.OfType<BattleObjectDied>().ToList();
			foreach (BattleObjectDied died in deadThings) {
				await died.DispatchPost();
			}

			PlayerActionRenderer playerActionRenderer = new PlayerActionRenderer(callerContext, context);
			await playerActionRenderer.Init();
			await playerActionRenderer.Execute();
		}

		public override string GetTypeName() => "DisplayPlayerAction";
	}
}
