/*
 * Holds a label's text, its image and an optional tooltip value, which is null if left out.
 */
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UILabelData
	{
		public string text;
		public string image;
		public EvaluateValue tooltipEvaluate;

		public UILabelData(string text, string image, EvaluateValue tooltipEvaluate = null)
		{
			this.text = text;
			this.image = image;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
