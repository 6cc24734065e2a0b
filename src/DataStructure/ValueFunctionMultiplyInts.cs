/*
 * Multiplies a counted run of int arguments. The count is in slot 0 and the factors are in slots 1
 * onward.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionMultiplyInts : ValueFunctionBase
	{
		public ValueFunctionMultiplyInts() : base()
		{
			this.contract.label = "Multiply Ints";
			this.contract.description = "This can multiply ints together.";
			this.contract.AddText("Multiply ");
			this.contract.AddRequirement<int>("Number of");
			this.contract.AddText(" ints: ");
			this.contract.AddRequirement<int>("Int 1");
			this.contract.AddText(", ");
			this.contract.AddRequirement<int>("Int 2");
			this.contract.AddText(", ");
			this.contract.AddRequirement<int>("Int 3");
			this.contract.AddText("...");
			this.contract.deliverType = typeof(int);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num = await Extract<int>(vars, 0, context);
			// Starting at 1 means a count of 0 or less returns 1. Example: count 3 with 2, 3 and 4
			// gives 24. Unless the build enables checked arithmetic, a product too large for int
			// wraps around instead of throwing.
			var result = 1;
			var startIndex = 1;
			for (int i = 0; i < num; i++)
			{
				result *= await Extract<int>(vars, i + startIndex, context);
			}
			return result;
		}

		public override string GetTypeName() { return "MultiplyInts"; }
	}
}
