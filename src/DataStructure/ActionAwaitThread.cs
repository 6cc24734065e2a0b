/*
 * Action that extracts a Task from argument 0 and waits for it to finish before the calling chain
 * continues. A faulted task rethrows its exception at the await.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionAwaitThread : ActionBase
	{
		public ActionAwaitThread()
		{
			contract.label = "Awaits a thread.";
			
			contract.AddText("Wait for ");
			contract.AddRequirement<Task>("Thread");
			contract.AddText(" to complete before continuing.");
		}

		public override string GetTypeName()
		{
			return "AwaitThread";
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			var thread = await Extract<Task>(args, 0, triggerContext);
			
			await thread;
		}
	}
}
