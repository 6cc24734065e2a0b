/*
 * Action that rolls a percent chance from argument 0 and, on success, runs the nested action from
 * argument 1 in the same context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionChanceToRun : ActionBase
	{
		public ActionChanceToRun()
		{
			contract.label = $"Chance To";
			contract.description = "Performs action if the % chance.";

			contract.AddRequirement<float>("X");
			contract.AddText("% chance to perform ");
			contract.AddRequirement<ActionEvaluate>("Action");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context context)
		{
			var chance = await Extract<float>(args, 0, context);
			// Fetched as an evaluate rather than a value, so the nested action runs only when
			// chance.Roll() returns true, not during extraction.
			var action = await ExtractEvaluate<ActionEvaluate>(args, 1, context);
			
			if (chance.Roll())
			{
				await action.Execute(context);
			}
		}

		public override string GetTypeName()
		{
			return "ChanceTo";
		}
	}
}
