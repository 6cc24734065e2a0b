/*
 * Returns true when any bool in a counted run of arguments is true. Slot 0 gives how many bools
 * follow, and they sit in slots 1 through count.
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
	public class ValueFunctionIsAnyTrue : ValueFunctionBase
	{
		public ValueFunctionIsAnyTrue() : base()
		{
			this.contract.label = "Is Any of These True?";
			this.contract.description = "Returns true if any given bool is true.";
			this.contract.AddText("Is any of the ");
			this.contract.AddRequirement<int>("Number");
			this.contract.AddText(" following bools true: ");
			this.contract.AddRequirement<bool>("Bool 1");
			this.contract.AddText("?");
			this.contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<DataStructure.Evaluate> vars, Context context)
		{
			var count = await Extract<int>(vars, 0, context);
			var startIndex = 1;
			// Evaluation short-circuits: arguments after the first true one are never extracted.
			// Example: count 3 with false, true returns at slot 2 without reading slot 3. A count
			// of 0 or less skips the loop and gives false.
			for (int i = startIndex; i < (startIndex + count); i++)
			{
				if (await Extract<bool>(vars, i, context))
				{
					return true;
				}
			}
			return false;
		}

		public override string GetTypeName() { return "IsAnyTrue"; }
	}
}
