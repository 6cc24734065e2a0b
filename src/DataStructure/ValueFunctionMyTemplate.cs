/*
 * Returns the TemplateWithEvaluates that the context stores under this function's type. It reads
 * no arguments.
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
	public class ValueFunctionMyTemplate : ValueFunctionBase
	{
		public ValueFunctionMyTemplate() : base()
		{
			contract.label = "My Template";
			contract.AddText("Returns the current template being accessed.");
			contract.deliverType = typeof(TemplateWithEvaluates);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The value is keyed by the type ValueFunctionMyTemplate, so the code that stores it
			// must use that same type as the key.
			return await context.Get<ValueFunctionMyTemplate, TemplateWithEvaluates>();
		}

		public override string GetTypeName() { return "MyTemplate"; }
	}
}
