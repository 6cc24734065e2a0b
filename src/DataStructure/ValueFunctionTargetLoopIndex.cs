/*
 * Returns the int loop index that the context stores under this function's type, for use inside
 * loop bodies.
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
	public class ValueFunctionTargetLoopIndex : ValueFunctionBase
	{
		public ValueFunctionTargetLoopIndex() : base()
		{
			this.contract.label = "Get Target Loop Index";
			this.contract.description = "Gets the index from the current loop.";
			this.contract.deliverType = typeof(int);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The key must have been set by the looping code. ValueFunctionSelectSpots, for
			// example, sets only the item and not this index.
			return await context.Get<ValueFunctionTargetLoopIndex, int>();
		}

		public override string GetTypeName() { return "TargetLoopIndex"; }
	}
}
