/*
 * Describes a tooltip as an ordered list of child values, each evaluated to a UI element.
 */
using System.Collections.Generic;
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UITooltipData
	{
		public List<EvaluateValue> children;

		public UITooltipData(List<EvaluateValue> children)
		{
			this.children = children;
		}

		/// <summary>
		/// Wraps plain text in a tooltip with one text child and no tooltip of its own; both levels
		/// are static values.
		/// </summary>
		public static EvaluateValue CreateSimpleTooltip(string text)
		{
			UITextData uiText = new UITextData(text, null);
			return new EvaluateStaticValue(new UITooltipData(new List<EvaluateValue> { new EvaluateStaticValue(uiText) }));
		}
	}
}
