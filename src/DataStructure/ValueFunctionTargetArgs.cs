/*
 * Reads one entry from an argument list that the context stores under this function's type, and
 * evaluates it in the current context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionTargetArgs : ValueFunctionBase
	{
		public ValueFunctionTargetArgs() : base()
		{
			this.contract.label = "Gets Target Args.";
			this.contract.description = "Returns Target Args.";
			this.contract.AddText("Get arg from target args at index ");
			this.contract.AddRequirement<int>("Index");
			this.contract.AddText(".");
			this.contract.deliverType = typeof(object);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var targetVars = await context.Get<ValueFunctionTargetArgs, List<Evaluate>>();
			var index = await Extract<int>(vars, 0, context);
			// The index comes from this function's own slot 0 but selects from the list the
			// context provides. For example, index 1 returns the evaluated second target arg.
			return await Extract<object>(targetVars, index, context);
		}

		public override string GetTypeName() { return "TargetArgs"; }
	}
}
