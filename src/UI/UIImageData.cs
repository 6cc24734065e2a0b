/*
 * Holds an image name and an evaluated value used as its tooltip, which may be null.
 */
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UIImageData
	{
		public string image;
		public EvaluateValue tooltipEvaluate;

		public UIImageData(string image, EvaluateValue tooltipEvaluate)
		{
			this.image = image;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
