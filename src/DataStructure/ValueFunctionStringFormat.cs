/*
 * Fills a template with a counted set of string parameters using string.Format, with placeholders
 * numbered from 1. Slot 0 holds the template, slot 1 the count, and slots 2 onward the strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionStringFormat : ValueFunctionBase
	{
		public ValueFunctionStringFormat() : base()
		{
			this.contract.label = "Format String";
			this.contract.description = "This can join strings together.";
			this.contract.AddText("Replace {} values in the ");
			this.contract.AddRequirement<string>("Template");
			this.contract.AddText(" with ");
			this.contract.AddRequirement<int>("Number of Parameters");
			this.contract.AddText(" parameters: ");
			this.contract.AddRequirement<string>("String 1");
			this.contract.AddText(", ");
			this.contract.AddRequirement<string>("String 2");
			this.contract.AddText(", ");
			this.contract.AddRequirement<string>("String 3");
			this.contract.AddText("...");
			this.contract.deliverType = typeof(string);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num = await Extract<int>(vars, 1, context);
			var template = await Extract<string>(vars, 0, context);
			// Only a warning is logged and formatting still goes ahead. Any {0} in the template is
			// then replaced by the empty string at index 0.
			if (template.Contains("{0}"))
			{
				DLogger.Error("StringFormat is 1-indexed, so parameters should start with {1} instead of {0}.", ErrorSeverity.Warning);
			}
			// The empty entry at index 0 shifts the real parameters so that {1} maps to the first
			// string. Example: "{1} hits {2}" with count 2 and "Mage", "Orc" yields "Mage hits
			// Orc".
			var parameters = new List<System.Object> { "" };
			for (int i = 0; i < num; i++)
			{
				parameters.Add(await Extract<string>(vars, i + 2, context));
			}
			// string.Format throws a FormatException when the template refers to an index beyond
			// the parameters, for example {3} with only two strings.
			return string.Format(template, parameters.ToArray());
		}

		public override string GetTypeName() { return "StringFormat"; }
	}
}
