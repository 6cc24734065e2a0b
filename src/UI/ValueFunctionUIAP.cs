/*
 * Provides a value function that packages an AP string and a tooltip evaluator into UITextData for
 * UI text elements. The contract declares a string requirement and an EvaluateValue requirement.
 * GetValue extracts both and returns them together.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
	public class ValueFunctionUIAP : ValueFunctionBase
    {
		public ValueFunctionUIAP()
		{
			contract.label = "Create UI AP";
			contract.description = "Creates a UI AP element.";
			contract.AddText("Create a UI text element with the value ");
			contract.AddRequirement<string>("AP");
			contract.AddText(" and tooltip ");
			// The extra arguments -1, -1 and true are passed through to the contract's requirement
			// definition unchanged.
			contract.AddRequirement<EvaluateValue>("EvaluateValue", -1, -1, true);
			contract.AddText(".");
			// Declares UITextData as the result type, which matches the object GetValue returns.
			contract.deliverType = typeof(UITextData);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			string ap = await Extract<string>(vars, 0, context);
			// ExtractEvaluate is used instead of Extract, so the tooltip is kept as an evaluator
			// that the UI element evaluates later in its own context.
			EvaluateValue tooltipEvaluateValue = await ExtractEvaluate<EvaluateValue>(vars, 1, context);

			return new UITextData(ap, tooltipEvaluateValue);
		}

		public override string GetTypeName()
		{
			return "UIAP";
		}
	}
}
