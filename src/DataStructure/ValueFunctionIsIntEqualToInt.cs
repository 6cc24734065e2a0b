/*
 * Returns whether two int arguments are equal.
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
	public class ValueFunctionIsIntEqualToInt : ValueFunctionBase
	{
		public ValueFunctionIsIntEqualToInt() : base()
		{
			contract.label = "Is Int Equal to Int?";
			contract.description = "Compares two ints and returns true if they're the same.";
			contract.AddText("Is ");
			contract.AddRequirement<int>("Int 1");
			contract.AddText(" equal to ");
			contract.AddRequirement<int>("Int 2");
			contract.AddText("?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num1 = await Extract<int>(vars, 0, context);
			var num2 = await Extract<int>(vars, 1, context);
			// The ints are compared by value, so two separately computed ints with the same number
			// match. For example, 4 and 4 give true, and 4 and 5 give false.
			return num1 == num2;
		}

		public override string GetTypeName() { return "IsIntEqualToInt"; }
	}
}
