/*
 * Returns the current loop element that looping functions store in the context under this type.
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
	public class ValueFunctionTargetLoopItem : ValueFunctionBase
	{
		public ValueFunctionTargetLoopItem() : base()
		{
			this.contract.label = "Get Target Loop Item";
			this.contract.description = "Gets the item from the current loop.";
			this.contract.deliverType = typeof(object);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// ValueFunctionSelectSpots sets this key on its child context before each iteration.
			// Inside its operation, this therefore yields the element being mapped.
			return await context.Get<ValueFunctionTargetLoopItem, object>();
		}

		public override string GetTypeName() { return "TargetLoopItem"; }
	}
}
