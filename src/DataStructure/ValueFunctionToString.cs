/*
 * Converts any argument to its string form and maps null to the literal text "null".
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
	public class ValueFunctionToString : ValueFunctionBase
	{
		public ValueFunctionToString() : base()
		{
			this.contract.label = "To String";
			this.contract.description = "Returns a value as a string. Note that many type converters to string already exist; this should rarely be necessary. (Note: null will become \"null\")";
			this.contract.AddText("Return ");
			this.contract.AddRequirement<object>("Value");
			this.contract.AddText(" as a string.");
			this.contract.deliverType = typeof(string);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var input = await Extract<object>(vars, 0, context);
			// A non-null value uses its own ToString, so a boxed 3 gives "3". If that ToString
			// returns null, ?? substitutes "null" as well.
			return input?.ToString() ?? "null";
		}

		public override string GetTypeName() { return "ToString"; }
	}
}
