using System;
using System.Collections.Generic;
using Archmage.Services;

namespace Archmage
{
    /// <summary>
    /// Just a container for what's
    /// to pass to NPCMenuOption.
    /// 
    /// During this generation step, we 
    /// are validating against the rules
    /// and NPC mood, and also getting the
    /// pricing from MarketPlace with the
    /// reputation modifier.
    /// </summary>
    public class NPCMenuOptionData : NPCMenuItemData
    {
        // From source
        public string id;

        public string icon;
        public string name;
        public string description;
        public string hoverToolTip;

        // formerly cost and adjustedCost which did not provide any advantage
        public int basePrice;
        public int adjustedPrice;
        /// <summary>
        /// Read as a float by the option display, then truncated back to a whole percent.
        /// </summary>
        public int adjustedPercent;

        // Ugly delegates but doing this because we're switching
        // on a huge number of different invokation types, and getting
        // closures isn't trivial.
        public Action<Archmage.Services.Service> action;
        /// <summary>
        /// Optional; a null delegate makes the matching button do nothing.
        /// </summary>
        public Action quantityAction1;
        public Action quantityAction2;

        public Service service;
        /// <summary>
        /// Listed in the price tooltip whenever market adjustments are displayed.
        /// </summary>
        public List<PriceModifier> priceModifiers;

        // X/Y (for example, bulk)
        public int? quantity;

        // Normally non-destructive buttons will allow multiple purchases.
        public bool allowMultiplePurchase;
    }
}
