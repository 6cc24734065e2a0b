/*
 * Reports whether its single argument evaluates to a non-null object. It is registered under
 * "DoesInstanceExist" rather than under the class name.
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
	public class ValueFunctionInstanceExists : ValueFunctionBase
	{
		public ValueFunctionInstanceExists() : base()
		{
			contract.label = "Does Instance Exist?";
			contract.description = "Returns true if an instance exists.";
			contract.AddText("Does ");
			contract.AddRequirement<object>("Instance");
			contract.AddText(" exist?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// Only null counts as missing. A default value type such as 0 or false is boxed to a
			// non-null object and still gives true.
			return await Extract<object>(vars, 0, context) != null;
		}

		public override string GetTypeName() { return "DoesInstanceExist"; }
	}
}
