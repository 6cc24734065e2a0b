using Archmage.Services;

namespace Archmage
{
    /// <summary>
    /// A disposable wrapper for services and itemorservice objects.
    /// </summary>
    public class NPCMenuItemOrService : NPCMenuOptionData
    {
        /// <summary>
        /// Kept so the menu can reach the wrapped offer after building the option.
        /// </summary>
        public ItemOrService itemOrService;

        public NPCMenuItemOrService(ItemOrService service)
        {
            itemOrService = service;

            // Both costs are truncated toward zero by the int cast, so 12.9 becomes 12.
            basePrice = (int)service.cost;
            adjustedPrice = (int)service.adjustedCost;
        }
    }
}
