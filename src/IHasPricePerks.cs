/*
 * Implementers append the price modifiers that apply to an item or service into the caller's list,
 * with separate methods for buying and selling.
 */
using System.Collections.Generic;

namespace Archmage
{
    public interface IHasPricePerks
    {
        void AddRelevantPurchaseModifiers(List<PriceModifier> list, ItemOrService itemOrService);

        void AddRelevantSellModifiers(List<PriceModifier> list, ItemOrService itemOrService);
    }
}
