/*
 * Provides a value function that packages an Ara string and a tooltip evaluator into UITextData.
 * It has the same shape as the AP function. The first argument is extracted as text, the second is
 * kept as an EvaluateValue for later tooltip evaluation, and both are returned together.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
	public class ValueFunctionUIAra : ValueFunctionBase
    {
		public ValueFunctionUIAra()
		{
			contract.label = "Create UI Ara";
			contract.description = "Creates a UI Ara element.";
			contract.AddText("Create a UI text element with the value ");
			contract.AddRequirement<string>("Ara");
			contract.AddText(" and tooltip ");
			// The -1, -1 and true arguments are passed through to the contract's requirement
			// definition unchanged.
			contract.AddRequirement<EvaluateValue>("EvaluateValue", -1, -1, true);
			contract.AddText(".");
			// Declares UITextData as the result type, so consumers expecting text data can accept
			// this function's output.
			contract.deliverType = typeof(UITextData);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			string ara = await Extract<string>(vars, 0, context);
			// ExtractEvaluate keeps the tooltip as an evaluator, so it is resolved only when a
			// tooltip is actually created in the element's context.
			EvaluateValue tooltipEvaluateValue = await ExtractEvaluate<EvaluateValue>(vars, 1, context);

			return new UITextData(ara, tooltipEvaluateValue);
		}

		public override string GetTypeName()
		{
			return "UIAra";
		}
	}
}
