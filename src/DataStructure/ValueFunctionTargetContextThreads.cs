/*
 * Returns the List<Task> that the context stores under this function's type. The contract declares
 * no arguments and no text.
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
	public class ValueFunctionTargetContextThreads : ValueFunctionBase
	{
		public ValueFunctionTargetContextThreads() : base()
		{
			this.contract.label = "Get Target Context Threads";
			this.contract.description = "Gets the target threads running from the current context.";
			this.contract.deliverType = typeof(List<Task>);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// vars is never read; the result depends only on what was stored in the context under
			// this key.
			return await context.Get<ValueFunctionTargetContextThreads, List<Task>>();
		}

		public override string GetTypeName() { return "TargetContextThreads"; }
	}
}
