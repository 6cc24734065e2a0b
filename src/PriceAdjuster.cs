/*
 * Computes buy and sell prices from perks. Each source adds PriceModifiers for the product and the
 * trade direction; their values are summed, converted by ToPercent, clamped to plus or minus 20%
 * and applied to the base price. Sell prices start from cost scaled by Economy.sellModifier, and
 * results are written to an ItemOrService or an NPCMenuOptionData, truncated to whole units.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    public class PriceAdjuster
    {
        public static float AdjustBuyPrice(float basePrice, ItemOrService product, params IHasPricePerks[] modifierSources)
        {
            var modifiers = GetRelevantModifiers(product, modifierSources, true);
            return AdjustPrice(basePrice, modifiers);
        }

        /// <summary>
        /// Passes a null product, so sources get no item to match their modifiers against.
        /// </summary>
        public static float AdjustBuyPrice(float basePrice, params IHasPricePerks[] modifierSources)
        {
            var modifiers = GetRelevantModifiers(null, modifierSources, true);
            return AdjustPrice(basePrice, modifiers);
        }

        public static void CalculateSellPrice(ItemOrService service, params IHasPricePerks[] modifierSources)
        {
            var modifiers = GetRelevantModifiers(service, modifierSources, false);
            // Both the scaled base and the final price are cast to int, so fractions are dropped
            // at each step.
            var basePrice = (int)(service.cost * Economy.sellModifier);
            service.adjustedCost = (int)AdjustPrice(basePrice, modifiers);
        }

        public static void CalculateBuyPrice(ItemOrService service, params IHasPricePerks[] modifierSources)
        {
            var modifiers = GetRelevantModifiers(service, modifierSources, true);
            service.adjustedCost = (int)AdjustPrice(service.cost, modifiers);
        }

        public static void CalculateSellPrice(NPCMenuOptionData data, ItemOrService product, params IHasPricePerks[] modifierSources)
        {
            data.priceModifiers = GetRelevantModifiers(product, modifierSources, false);
            var basePrice = (int)(data.basePrice * Economy.sellModifier);
            data.adjustedPrice = (int)(AdjustPrice(basePrice, data.priceModifiers));
            // adjustedPercent reports the raw sum before clamping, so it can exceed the change
            // actually applied to the price.
            data.adjustedPercent = (int)(GetAdjustedPercent(data.priceModifiers));
        }

        public static void CalculateBuyPrice(NPCMenuOptionData data, ItemOrService product, params IHasPricePerks[] modifierSources)
        {
            data.priceModifiers = GetRelevantModifiers(product, modifierSources, true);
            data.adjustedPrice = (int)(AdjustPrice(data.basePrice, data.priceModifiers));
            data.adjustedPercent = (int)(GetAdjustedPercent(data.priceModifiers));
        }

        private static float AdjustPrice(float basePrice, List<PriceModifier> modifiers)
        {
            float adjustedPercent = GetAdjustedPercent(modifiers).ToPercent();

            // The clamp limits any modifier total to a 20% change either way; e.g. a total that
            // converts to −0.35 still gives 0.8 × base, so 100 becomes 80.
            adjustedPercent = Mathf.Clamp(adjustedPercent, -0.2f, 0.2f);

            return (1 + adjustedPercent) * basePrice;
        }

        private static float GetAdjustedPercent(List<PriceModifier> modifiers)
        {
            return modifiers.Sum(x => x.value);
        }

        /// <summary>
        /// Sources are asked in array order and all append to one shared list; an empty array gives
        /// no modifiers and leaves the base price unchanged.
        /// </summary>
        private static List<PriceModifier> GetRelevantModifiers(ItemOrService thing, IHasPricePerks[] sources, bool playerIsBuying)
        {
            List<PriceModifier> modifiers = new List<PriceModifier>();

            foreach (var source in sources)
            {
                if (playerIsBuying)
                {
                    source.AddRelevantPurchaseModifiers(modifiers, thing);
                }
                else
                {
                    source.AddRelevantSellModifiers(modifiers, thing);
                }
            }

            return modifiers;
        }
    }
}
