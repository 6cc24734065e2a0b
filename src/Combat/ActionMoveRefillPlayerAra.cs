/*
 * Script action declaring a contract to refill the player's ara. Its Execute reads no arguments
 * and only logs an error.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionMoveRefillPlayerAra : ActionBase
	{
		public ActionMoveRefillPlayerAra() {
			contract.label = "Refill Player Ara";
			contract.description = "Refills the player's ara.";
			contract.AddText("Refill player ara.");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext) {
			DLogger.Error("RefillPlayerAra not implemented");
		}
		
		public override string GetTypeName() => "RefillPlayerAra";
	}
}
