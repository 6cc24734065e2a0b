/*
 * Action that registers, with ActionManager, an alias name that runs an action evaluate. The name
 * comes from argument 0 and the evaluate from argument 1, matching the contract's requirement
 * order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionAddActionAlias : ActionBase
	{
		public ActionAddActionAlias()
		{
			contract.label = $"Create an Action Alias";

			contract.AddText("Create an alias named ");
			contract.AddRequirement<string>("Alias");
			contract.AddText(" that runs ");
			contract.AddRequirement<EvaluateValue>("Action Evaluate");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			var aliasName = await Extract<string>(args, 0, triggerContext);
			// Passed unevaluated, so the alias runs the evaluate each time it is used instead of
			// storing one result now.
			var aliasOf = args[1];
				
			ActionManager.RegisterAlias(new ActionAlias(aliasName, aliasOf));
		}

		public override string GetTypeName()
		{
			return "AddActionAlias";
		}
	}
}
