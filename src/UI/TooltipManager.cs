/*
 * Keeps at most one tooltip open. Registering a new tooltip hides the current one first, and
 * removal hides the given instance and clears the slot.
 */
using UnityEngine;

namespace Archmage.UI
{
	public static class TooltipManager
	{
		private static TooltipBase currentTooltip;

		public static void AddTooltip(TooltipBase instance)
		{
			if (currentTooltip != null)
			{
				RemoveTooltip(currentTooltip);
			}

			currentTooltip = instance;
		}

		public static void RemoveTooltip(TooltipBase instance)
		{
			instance.Hide();
			currentTooltip = null;
		}

		public static void HideAllTooltips()
		{
			if (currentTooltip != null)
			{
				RemoveTooltip(currentTooltip);
			}
		}
	}
}
