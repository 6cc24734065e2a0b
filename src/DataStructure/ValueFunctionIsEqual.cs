/*
 * Compares two arbitrary argument values for equality and returns a bool.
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
	public class ValueFunctionIsEqual : ValueFunctionBase
	{
		public ValueFunctionIsEqual() : base()
		{
			contract.label = "Are Values Equal?";
			contract.description = "Returns true if the two instances' values are the same, or if the instances are the same.";
			contract.AddText("Is ");
			contract.AddRequirement<object>("Value A");
			contract.AddText(" equal to ");
			contract.AddRequirement<object>("Value B");
			contract.AddText("?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var obj1 = await Extract<object>(vars, 0, context);
			var obj2 = await Extract<object>(vars, 1, context);
			// Two nulls count as equal, and a null first value against a non-null second is
			// unequal. Otherwise obj1.Equals decides, so the runtime types matter: a boxed int 3
			// against a boxed float 3 gives false.
			if (obj1 == null && obj2 == null)
			{
				return true;
			}
			if (obj1 == null)
			{
				return false;
			}
			return obj1.Equals(obj2);
		}

		public override string GetTypeName() { return "IsEqual"; }
	}
}
