/*
 * Displays one trade-cart row: the option's icon, the quantity and the line total. Clicking the
 * row asks the HUD controller to remove this row from the cart. UpdateUI must run before Data or
 * Quantity are read, since it is the only place they are set.
 */
using Archmage.UI;
using Defiance;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class TradeCartItem : MonoBehaviour
    {
        Button itemButton;
        Image icon;
        TMP_Text quantityText, goldText;

        NPCMenuOptionData data;
        int quantity;

        public Action cartItemClicked;

        private void Awake()
        {
            itemButton = GetComponent<Button>();
            icon = gameObject.GetChildByCustomTag<Image>("Trade Icon");
            quantityText = gameObject.GetChildByCustomTag<TMP_Text>("Trade Quantity");
            goldText = gameObject.GetChildByCustomTag<TMP_Text>("Gold Text");

            // The row passes itself, so the HUD controller can tell which cart entry to remove.
            itemButton.onClick.AddListener(delegate { HUDController.Instance.RemoveTradeItemFromCart(this); });
        }

        public void UpdateUI(NPCMenuOptionData data, int quantity)
        {
            this.data = data;
            icon.sprite = SpriteCache.GetImage("Textures/icons/" + data.icon, null);
            quantityText.text = quantity.ToString() + "x";
            // The line total is the unit's adjusted price times the quantity. For example, 12 and
            // 3 show "36".
            goldText.text = (data.adjustedPrice * quantity).ToString();
            this.quantity = quantity;
        }

        public NPCMenuOptionData Data => data;
        public int Quantity => quantity;
    }
}
