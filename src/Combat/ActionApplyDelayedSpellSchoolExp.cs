/*
 * Script action with no requirements that tells the player's stat experience tracker to apply its
 * delayed gains, passing false. Execute does not read the argument list or the context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
	public class ActionApplyDelayedSpellSchoolExp : ActionBase {

		public ActionApplyDelayedSpellSchoolExp() {
			contract.label = "Apply Delayed Exp To Player";
			
			contract.AddText("Apply delayed Exp.");
		}

		public override string GetTypeName() => "ApplyDelayedExp";

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			Game.Instance.player.statExp.ApplyDelayedGains(false);
		}
	}
}
