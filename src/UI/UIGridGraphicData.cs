/*
 * Pairs an integer grid cell position with the icon string drawn in that cell.
 */
namespace Archmage.UI
{
	using UnityEngine;

	public class UIGridGraphicData
	{
		public Vector2Int position;
		public string icon;

		public UIGridGraphicData(Vector2Int position, string icon)
		{
			this.position = position;
			this.icon = icon;
		}
	}
}
