/*
 * Action that stands in for another ActionEvaluate under a user-given name. Execute stores the
 * caller's unevaluated arguments under ValueFunctionTargetArgs in a child context named after the
 * alias, then runs the wrapped action there. The real type comes from the wrapped evaluate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using UnityEngine;

namespace Archmage.DataStructure
{
	public class ActionAlias : ActionBase
	{
		private string typeName;
		private ActionEvaluate aliasOf;

		public ActionAlias() 
		{
			contract.label = $"(Programmer Only) Create an Action Alias";
		}

		/// <summary>
		/// Called by ActionAddActionAlias. Only an ActionEvaluate is stored; anything else is
		/// logged as an error and aliasOf stays unset.
		/// </summary>
		internal ActionAlias(string typeName, Evaluate aliasOf)
		{
			this.typeName = typeName;
			
			if(aliasOf is ActionEvaluate actionEvaluate)
				this.aliasOf = actionEvaluate;
			else
				DLogger.Error($"Tried to make an Alias of something that isn't an ActionEvaluate when creating \"{typeName}\".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			Context contextWithArgs = triggerContext.CreateChildContext(GetTypeName());
			await contextWithArgs.Set<ValueFunctionTargetArgs>(args);

			await aliasOf.Execute(contextWithArgs);
		}
		
		public override Task<Type> GetRealType(List<Evaluate> vars, Context context)
		{
			return aliasOf.GetRefType(context);
		}

		public override string GetTypeName()
		{
			return typeName;
		}
	}
}
