/*
 * Holds a text element's string and the evaluated value used as its tooltip.
 */
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UITextData
	{
		public string text;
		public EvaluateValue tooltipEvaluate;

		public UITextData(string text, EvaluateValue tooltipEvaluate)
		{
			this.text = text;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
