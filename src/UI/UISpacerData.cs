/*
 * Holds a spacer's horizontal and vertical size as two floats.
 */
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UISpacerData
	{
		public float x;
		public float y;

		public UISpacerData(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
