/*
 * Data for a button: an image name, a list of trigger GUIDs, and the evaluate value for its
 * tooltip.
 */
using System.Collections.Generic;
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UIButtonData
	{
		public List<string> triggerGuids;
		public string image;
		public EvaluateValue tooltipEvaluate;

		public UIButtonData(string image, List<string> triggerGuids, EvaluateValue tooltipEvaluate)
		{
			this.image = image;
			this.triggerGuids = triggerGuids;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
