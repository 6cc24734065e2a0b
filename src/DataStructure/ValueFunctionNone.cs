/*
 * Returns true when a list argument has no elements. It is registered under "NoneOf".
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionNone : ValueFunctionBase
	{
		public ValueFunctionNone() : base()
		{
			this.contract.label = "None";
			this.contract.description = "Checks whether the list has no elements.";
			this.contract.AddText("Are there no items in ");
			this.contract.AddRequirement<IList>("List");
			this.contract.AddText(".");
			this.contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			IList rawList = await Extract<IList>(vars, 0, context);
			// A list with one or more items gives false, and an empty list gives true.
			return rawList.Count <= 0;
		}

		public override string GetTypeName() { return "NoneOf"; }
	}
}
