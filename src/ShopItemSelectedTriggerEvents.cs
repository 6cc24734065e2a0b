/*
 * Defines a custom Unity EventSystem event. ShopItemSelectedData carries the selected ShopItem.
 * ShopItemEventHandler is the function passed to ExecuteEvents.Execute so that an
 * IShopItemSelectedHandler on the target receives that data.
 */
using UnityEngine.EventSystems;

namespace Archmage {
    public class ShopItemSelectedData : BaseEventData {
        public ShopItem item;

        public ShopItemSelectedData(EventSystem eventSystem, ShopItem _item) : base(eventSystem) {
            item = _item;
        }
    }

    public static class ShopItemSelectedTriggerEvents {
        private static void Execute(IShopItemSelectedHandler handler, BaseEventData eventData) {
            // ValidateEventData casts the base data to ShopItemSelectedData and throws if it is of
            // another type.
            handler.OnShopItemSelected(ExecuteEvents.ValidateEventData<ShopItemSelectedData>(eventData));
        }
        
        public static ExecuteEvents.EventFunction<IShopItemSelectedHandler> ShopItemEventHandler {
            get { return Execute; }
        }
    }
}
