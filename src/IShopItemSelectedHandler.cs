/*
 * Unity event-system handler that is called with data about a selected shop item.
 */
using UnityEngine.EventSystems;

namespace Archmage {
	public interface IShopItemSelectedHandler : IEventSystemHandler{
		void OnShopItemSelected(ShopItemSelectedData eventData);
	}
}
