/*
 * Returns whether the first float argument is strictly greater than the second.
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
	public class ValueFunctionIsFloatGreaterThanFloat : ValueFunctionBase
	{
		public ValueFunctionIsFloatGreaterThanFloat() : base()
		{
			contract.label = "Is Float Greater than Float?";
			contract.description = "Compares two floats and returns true if the first is greater than the second.";
			contract.AddText("Is ");
			contract.AddRequirement<float>("Float 1");
			contract.AddText(" greater than ");
			contract.AddRequirement<float>("Float 2");
			contract.AddText("?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num1 = await Extract<float>(vars, 0, context);
			var num2 = await Extract<float>(vars, 1, context);
			// The comparison is strict, so equal values give false. If either operand is NaN the
			// comparison is also false, so NaN never counts as greater.
			return num1 > num2;
		}

		public override string GetTypeName() { return "IsFloatGreaterThanFloat"; }
	}
}
