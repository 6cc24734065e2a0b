/*
 * Negates a single bool argument. It is registered under the type name "Not".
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
	public class ValueFunctionNotEqual : ValueFunctionBase
	{
		public ValueFunctionNotEqual() : base()
		{
			contract.label = "Not";
			contract.description = "Returns true if condition is false.";
			contract.AddText("Is not ");
			contract.AddRequirement<bool>("Condition");
			contract.AddText("?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var condition = await Extract<bool>(vars, 0, context);
			// The condition is a plain bool, so true becomes false and false becomes true.
			return !condition;
		}

		public override string GetTypeName() { return "Not"; }
	}
}
