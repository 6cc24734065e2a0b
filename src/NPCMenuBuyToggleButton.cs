/*
 * Shows a "Sell" or "Buy" tooltip for the trade mode toggle. SellToNPC is read at hover time so
 * the text follows the current mode, and the trade window is looked up each time the button is
 * enabled.
 */
using Defiance;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
	public class NPCMenuBuyToggleButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private WindowTrade tradeWindow;

		void OnEnable()
		{
			tradeWindow = HUDController.Instance.GetWindowTrade();
		}

		public void OnPointerEnter(PointerEventData pointerEventData)
		{
			string tooltipText = tradeWindow.SellToNPC ? "Sell" : "Buy";
			Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(tooltipText));
		}

		public void OnPointerExit(PointerEventData pointerEventData)
		{
			Messenger.Broadcast(Events.HideTooltip);
		}
	}
}
