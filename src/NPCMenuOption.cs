/*
 * Fills one NPC menu row from NPCMenuOptionData: name, description, optional hover tooltip,
 * quantity, icon and gold price. When the window asks for market adjustments, it also shows the
 * signed percent, an above or below arrow and a tooltip listing the price modifiers. SetItemData
 * ignores item data that is not option data, so the row keeps its previous content. Awake wires
 * the button listeners once to fixed methods, and those methods call the delegates stored by the
 * latest SetItemData, so the row can be refilled without stacking listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Defiance;
using Archmage.Services;

namespace Archmage
{
    /// <summary>
    /// A single purchasable option shown in an NPC menu.
    /// </summary>
    public class NPCMenuOption : NPCMenuItem
    {
        /// <summary>
        /// These child references are resolved by tag, and Awake and SetItemData use most of them
        /// without null checks, so each tagged child must exist on the prefab.
        /// </summary>
        [GetByTag("Item Icon"), SerializeField] private Image itemIcon;
        [GetByTag("Adjustment Icon"), SerializeField] private Image adjustmentIcon;
        [GetByTag("Item Quantity"), SerializeField] private TMP_Text itemQuantityAvailable;
        [GetByTag("Item Name"), SerializeField] private TMP_Text itemName;
        [GetByTag("Market Adjustment"), SerializeField] private TMP_Text marketAdjustment;
        [GetByTag("Price"), SerializeField] private TMP_Text price;

        [GetByTag("Description"), SerializeField] private TMP_Text description;
        [GetByTag("ItemTooltip"), SerializeField] private HoverToolTip itemToolTip;

        [GetByTag("Quantity Button 1"), SerializeField] private Button quantityButton1;
        [GetByTag("Quantity Button 2"), SerializeField] private Button quantityButton2;
        [GetByTag("Main Button"), SerializeField] private Button mainButton;

        [GetByTag("Multiple Trade Amount"), SerializeField] private TMP_Text multipleTradeAmountText;

        [GetByTag("Price Tooltip"), SerializeField] private HoverToolTip priceTooltip;

        /// <summary>
        /// Sprite paths for the arrow shown when the adjusted price is above or below the base
        /// price.
        /// </summary>
        readonly string AboveMarketIcon = "Textures/icons/MarketAbove";
        readonly string BelowMarketIcon = "Textures/icons/MarketBelow";

        /// <summary>
        /// Set by SetItemData; they stay null until then, which the Invoke helpers below allow.
        /// </summary>
        System.Action action;
        System.Action quantityAction1;
        System.Action quantityAction2;

        private void Awake()
        {
            // Listeners point at stable methods rather than at the data's delegates, so changing
            // the option later only swaps the stored callbacks.
            mainButton.onClick.AddListener(InvokeDefaultCallback);
            quantityButton1.onClick.AddListener(InvokeQuantity1);
            quantityButton2.onClick.AddListener(InvokeQuantity2);

            // The bulk amount label is written once here, when the component wakes, and is not
            // refreshed by SetItemData.
            multipleTradeAmountText.text = "x" + Marketplace.MultipleTradeAmount;
        }

        public override void SetItemData(NPCMenuItemData itemData, WindowTradeData menuData)
        {
            // Data of any other NPCMenuItemData type returns at once, leaving every widget and
            // callback as it was.
            if (!(itemData is NPCMenuOptionData optionData))
            {
                return;
            }

            itemName.text = optionData.name;
            description.text = optionData.description;

            // Both null and empty text disable the item tooltip, while whitespace-only text still
            // enables it.
            if ((optionData.hoverToolTip != null) && (optionData.hoverToolTip != ""))
            {
                itemToolTip.helpText = optionData.hoverToolTip;
                itemToolTip.enabled = true;
            }
            else
            {
                itemToolTip.enabled = false;
            }

            // A null or zero quantity hides the count; otherwise, for example, 5 is shown as x5.
            if (!optionData.quantity.HasValue || optionData.quantity == 0)
            {
                itemQuantityAvailable.gameObject.SetActive(false);
            }
            else
            {
                itemQuantityAvailable.text = string.Format("x{0}", optionData.quantity);
                itemQuantityAvailable.gameObject.SetActive(true);
            }

            // Icon names are relative to Textures/icons/, so an icon value of sword loads
            // Textures/icons/sword.
            if (string.IsNullOrWhiteSpace(optionData.icon))
            {
                itemIcon.gameObject.SetActive(false);
            }
            else
            {
                itemIcon.sprite = SpriteCache.GetImage("Textures/icons/" + optionData.icon);
                itemIcon.gameObject.SetActive(true);
            }

            var p = optionData.adjustedPrice;
            // Only a positive adjusted price is shown, and a zero price hides the price, the
            // adjustment widgets and the price tooltip. With comma grouping, 1500 renders as 1,500
            // followed by the gold icon.
            if (p > 0)
            {
                price.text = p.ToString("N0") + " " + Tag.IconGold();
                price.gameObject.SetActive(true);

                if (menuData.displayMarketAdjustments)
                {
                    // The adjustment widgets are enabled first because SetMarketAdjustments hides
                    // them again when the percent is zero.
                    marketAdjustment.gameObject.SetActive(true);
                    adjustmentIcon.gameObject.SetActive(true);
                    priceTooltip.enabled = true;
                    SetMarketAdjustments(optionData);
                    var desc = GetPricingDiscount(optionData);
                    priceTooltip.tooltipData = new ToolTipData(desc);
                }
                else
                {
                    marketAdjustment.gameObject.SetActive(false);
                    adjustmentIcon.gameObject.SetActive(false);
                    priceTooltip.enabled = false;
                }
            }
            else
            {
                marketAdjustment.gameObject.SetActive(false);
                adjustmentIcon.gameObject.SetActive(false);
                price.gameObject.SetActive(false);
                priceTooltip.enabled = false;
            }

            // The lambda captures optionData and reads its action and service only when clicked,
            // so later changes to that object take effect on the next click.
            action = () => optionData.action(optionData.service);
            quantityAction1 = optionData.quantityAction1;
            quantityAction2 = optionData.quantityAction2;
        }

        private void SetMarketAdjustments(NPCMenuOptionData optionData)
        {
            // Writes the percent text and then picks the arrow by comparing the adjusted price
            // with the base price.
            var p = optionData.adjustedPrice;
            var percent = optionData.adjustedPercent;

            // The flag passed to Tag.GoodBad is true for zero or positive percents, and a null
            // result becomes an empty string.
            marketAdjustment.text = Tag.GoodBad(percent.ToString() + "%", percent >= 0f) ?? "";
            if (percent != 0.0f)
            {
                // If the percent is nonzero but both prices are equal, neither branch runs and the
                // arrow keeps the sprite it had before.
                if (p > optionData.basePrice)
                {
                    adjustmentIcon.sprite = SpriteCache.GetImage(AboveMarketIcon);
                }
                else if (p < optionData.basePrice)
                {
                    adjustmentIcon.sprite = SpriteCache.GetImage(BelowMarketIcon);
                }
            }
            else
            {
                // Doesn't fit, just hide it
                adjustmentIcon.gameObject.SetActive(false);
                marketAdjustment.gameObject.SetActive(false);
            }
        }

        // Formats the price breakdown shown in the price tooltip.
        static string GetPricingDiscount(NPCMenuOptionData optionData)
        {
            // Adds one line per nonzero modifier under the header and skips zero values. For
            // example, values 10 and 0 give the header plus +10.00 (reason) under a culture with
            // two decimal digits.
            var desc = "Pricing Modifiers:";
            foreach (var m in optionData.priceModifiers)
            {
                if (m.value != 0)
                {
                    if (m.value < 0)
                    {
                        desc += "\n-";
                    }
                    else
                    {
                        desc += "\n+";
                    }
                    desc += string.Format("{0:N} ({1})", m.value, m.reason);
                }
            }

            return desc;
        }


        /// <summary>
        /// Each click handler forwards to whatever callback the latest SetItemData stored, and a
        /// click before any setup does nothing.
        /// </summary>
        private void InvokeDefaultCallback()
        {
            action?.Invoke();
        }

        private void InvokeQuantity1()
        {
            quantityAction1?.Invoke();
        }

        private void InvokeQuantity2()
        {
            quantityAction2?.Invoke();
        }
    }
}
