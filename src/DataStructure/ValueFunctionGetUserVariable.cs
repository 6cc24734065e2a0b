/*
 * Fetches a UserVariable's value from a context. If the optional second argument is absent, it
 * uses the context the function is evaluated in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.UI;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionGetUserVariable : ValueFunctionBase
	{
		public ValueFunctionGetUserVariable() : base()
		{
			contract.label = "Get User Variable from Context";
			contract.AddText("Get ");
			contract.AddRequirement<UserVariable>("Variable");
			contract.AddText(" from ");
			contract.AddRequirement<Context>("Context", 0, optional: true);
			contract.AddText(".");
			contract.deliverType = typeof(object);
		}

		public override async Task<object> GetValue(List<DataStructure.Evaluate> vars, Context context)
		{
			var variable = await Extract<UserVariable>(vars, 0, context);
			// The current context is passed as the default to Extract, so leaving out the Context
			// argument reads the variable from the caller's own context.
			var targetContext = await Extract<Context>(vars, 1, context, context);
			return await targetContext.GetUserVariable(variable);
		}

		public override string GetTypeName() { return "GetUserVariable"; }
	}
}
