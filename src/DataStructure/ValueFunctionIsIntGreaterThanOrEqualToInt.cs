/*
 * Returns whether the first int argument is greater than or equal to the second. The contract
 * sentence shows the operator as ">=".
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
	public class ValueFunctionIsIntGreaterThanOrEqualToInt : ValueFunctionBase
	{
		public ValueFunctionIsIntGreaterThanOrEqualToInt() : base()
		{
			contract.label = "Is Int Greater Than Or Equal To Int?";
			contract.description = "Compares two ints and returns true if the first is greater than or equal to the second.";
			contract.AddText("Is ");
			contract.AddRequirement<int>("Int 1");
			contract.AddText(" >= ");
			contract.AddRequirement<int>("Int 2");
			contract.AddText("?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num1 = await Extract<int>(vars, 0, context);
			var num2 = await Extract<int>(vars, 1, context);
			// Ties pass: 5 against 5 gives true, 4 against 5 gives false, and 6 against 5 gives
			// true.
			return num1 >= num2;
		}

		public override string GetTypeName() { return "IsIntGreaterThanOrEqualToInt"; }
	}
}
