/*
 * Multiplies a counted run of float arguments. Slot 0 holds the count, the factors follow from
 * slot 1 onward, and the product starts at 1.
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
	public class ValueFunctionMultiplyFloats : ValueFunctionBase
	{
		public ValueFunctionMultiplyFloats() : base()
		{
			this.contract.label = "Multiply floats";
			this.contract.description = "This can multiply floats together.";
			this.contract.AddText("Multiply ");
			this.contract.AddRequirement<float>("Number of");
			this.contract.AddText(" ints: ");
			this.contract.AddRequirement<float>("Float 1");
			this.contract.AddText(", ");
			this.contract.AddRequirement<float>("Float 2");
			this.contract.AddText(", ");
			this.contract.AddRequirement<float>("Float 3");
			this.contract.AddText("...");
			this.contract.deliverType = typeof(float);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num = await Extract<float>(vars, 0, context);
			var result = 1.0f;
			var startIndex = 1;
			// The loop compares i against the float count, so a fractional count rounds up: 2.5
			// reads three factors (i = 0, 1, 2). A count of 0 or less returns 1, the empty
			// product. Example: count 2 with 1.5 and 4 gives 6.
			for (int i = 0; i < num; i++)
			{
				result *= await Extract<float>(vars, i + startIndex, context);
			}
			return result;
		}

		public override string GetTypeName() { return "MultiplyFloats"; }
	}
}
