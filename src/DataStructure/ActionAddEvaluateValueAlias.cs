/*
 * Action that registers a value-function alias with ValueFunctionManager. It extracts the name
 * from argument 0 and the result Type from argument 1, following the order of the contract's
 * requirements.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionAddEvaluateValueAlias : ActionBase
	{
		public ActionAddEvaluateValueAlias()
		{
			contract.label = $"Create an Evaluate Value Alias";

			contract.AddText("Create an alias named ");
			contract.AddRequirement<string>("Alias");
			contract.AddText(" that returns ");
			contract.AddRequirement<Type>("Type");
			contract.AddText(" from ");
			contract.AddRequirement<EvaluateValue>("Evaluate Value");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			var aliasName = await Extract<string>(args, 0, triggerContext);
			var aliasType = await Extract<Type>(args, 1, triggerContext);
			// Kept unevaluated, as for action aliases, so the value is computed whenever the alias
			// is used, not at registration.
			var aliasOf = args[2];
				
			ValueFunctionManager.RegisterAlias(new ValueFunctionEvaluateValueAlias(aliasName, aliasOf, aliasType));
		}

		public override string GetTypeName()
		{
			return "AddEvaluateValueAlias";
		}
	}
}
