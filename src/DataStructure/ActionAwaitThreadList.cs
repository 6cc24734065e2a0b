/*
 * Action that awaits each Task in a list one after another, in list order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionAwaitThreadList : ActionBase
	{
		public ActionAwaitThreadList()
		{
			contract.label = "Awaits all actions in a list of threads. NOTE: it's possible for the actions in this thread to add more actions to await onto itself, if you're using TargetContextThreads, for example. Be careful, or else you could create an unbreakable loop.";
			
			contract.AddText("Wait for ");
			contract.AddRequirement<List<Task>>("Threads");
			contract.AddText(" to complete before continuing.");
		}

		public override string GetTypeName()
		{
			return "AwaitThreadList";
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			var tasks = await Extract<List<Task>>(args, 0, triggerContext);
			
			// tasks.Count is read again on every pass, so tasks appended while awaiting are
			// awaited too; if tasks keep being added, the loop keeps running.
			for(int j = 0; j < tasks.Count; j++)
			{
				await tasks[j];
			}
		}
	}
}
