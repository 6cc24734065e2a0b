/*
 * Action that resolves a trigger guid string and a target Context from its arguments, then asks
 * TriggerManager to attach that trigger to that context.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionAddTrigger : ActionBase
	{
		public ActionAddTrigger()
		{
			contract.label = $"Add Trigger";

			contract.AddText("Add Trigger ");
			contract.AddRequirement<string>("Trigger Guid");
			contract.AddText(" to ");
			contract.AddRequirement<Context>("Context");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// Arguments are extracted in contract order: the guid at 0 and the context at 1.
			var triggerGuid = await Extract<string>(args, 0, triggerContext);
			var context = await Extract<Context>(args, 1, triggerContext);

			TriggerManager.AddTriggerTo(triggerGuid, context);
		}
		
		public override string GetTypeName()
		{
			return "Add Trigger";
		}
	}
}
