/*
 * Holds a layout group's children as evaluated values; the list is kept by reference, not copied.
 */
using System.Collections.Generic;
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UILayoutGroupData
	{
		public List<EvaluateValue> children;

		public UILayoutGroupData(List<EvaluateValue> children)
		{
			this.children = children;
		}
	}
}
