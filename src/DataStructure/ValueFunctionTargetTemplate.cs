/*
 * Returns the TemplateWithEvaluates stored in the context under this function's type. It takes no
 * arguments.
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
	public class ValueFunctionTargetTemplate : ValueFunctionBase
	{
		public ValueFunctionTargetTemplate() : base()
		{
			contract.label = "Target Template";
			contract.AddText("Returns the target template being accessed.");
			contract.deliverType = typeof(TemplateWithEvaluates);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The key differs from the one ValueFunctionMyTemplate uses, so the target template
			// and the current template can differ within one context.
			return await context.Get<ValueFunctionTargetTemplate, TemplateWithEvaluates>();
		}

		public override string GetTypeName() { return "TargetTemplate"; }
	}
}
