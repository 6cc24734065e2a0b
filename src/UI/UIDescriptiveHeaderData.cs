/*
 * Data for a descriptive header: an icon name, header text, description text and the evaluate
 * value for its tooltip, all set through the constructor.
 */
using UnityEngine;
using Archmage.DataStructure;
using UnityEngine.Serialization;

namespace Archmage.UI
{
	public class UIDescriptiveHeaderData
	{
		public string icon;
		public string header;
		public string description;
		public EvaluateValue tooltipEvaluate;

		public UIDescriptiveHeaderData(string icon, string header, string description, EvaluateValue tooltipEvaluate)
		{
			this.icon = icon;
			this.header = header;
			this.description = description;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
