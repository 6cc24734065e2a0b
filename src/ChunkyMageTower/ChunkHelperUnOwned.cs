/*
 * Drives the purchase tile for an unbuilt tower cell, which is shown only in edit mode. UpdateTile
 * enables the button when the tower has at least RequiresGrounding foundation and enough gold for
 * the cell's room cost. Otherwise it greys the button out and puts the reason in the tooltip. A
 * click passes the tile to OnChunkPurchase.
 */
using System;
using Archmage.ChunkyMageTower;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperUnOwned : ChunkHelper
    {
        [SerializeField] public Button button;
        [SerializeField] public Image buttonImage;
        [SerializeField] public TextMeshProUGUI text;
        [SerializeField] public TextMeshProUGUI requiresText;
        [SerializeField] public Image background;
        [SerializeField] public HoverToolTip hoverToolTip;

        [SerializeField] public Color backgroundCanBuyColor = Color.green;
        [SerializeField] public Color backgroundCannotBuyColor = Color.red;

        /// <summary>
        /// Set by the owner; the click handler calls it without a null check, so it must be
        /// assigned before the button can be clicked.
        /// </summary>
        public Action<ChunkHelper> OnChunkPurchase;

        /// <summary>
        /// Used only as the tile's label. The affordability check uses the tower's
        /// GetNewRoomGoldCost for this cell instead.
        /// </summary>
        public int Cost;
        
        public int RequiresGrounding;

        private void Awake()
        {
            button.onClick.AddListener(ButtonOnclicked);
        }

        private void ButtonOnclicked()
        {
           OnChunkPurchase( this);
        }

        public override void UpdateTile(MageTower mageTower)
        {
            base.UpdateTile(mageTower);
            
            text.text = Cost.ToString();
            requiresText.gameObject.SetActive(false);
            benefitsText.gameObject.SetActive(false);

            var canBuy = true;

            // Both checks run, so when both foundation and gold are short, the gold message
            // overwrites the foundation one.
            if (mageTower.GetTowerGrounding() < RequiresGrounding)
            {
                canBuy = false;
                hoverToolTip.helpText = "Not Enough Foundation";
            }
            
            if (!mageTower.HasAtleastGoldAmount(mageTower.GetNewRoomGoldCost(X, Y)))
            {
                canBuy = false;
                hoverToolTip.helpText = "Not Enough Gold";
            }
            
            if (!canBuy)
            {
                buttonImage.color = button.colors.disabledColor;
                button.enabled = false;
                background.color = backgroundCannotBuyColor;

                // The requirement line appears whenever the tile has a nonzero requirement, even
                // when only gold was lacking.
                if (RequiresGrounding != 0)
                {
                    requiresText.gameObject.SetActive(true);
                    requiresText.text = "Requires " + RequiresGrounding + " Foundation";
                }
            }
            else
            {
                buttonImage.color = button.colors.normalColor;
                button.enabled = true;
                background.color = backgroundCanBuyColor;
                hoverToolTip.helpText = "Purchase Tower Room Slot";

                // The foundation benefit is shown only on a buyable tile.
                if (ProvidesGrounding != 0)
                {
                    benefitsText.gameObject.SetActive(true);
                    benefitsText.text = "+" + ProvidesGrounding + " Foundation";
                }
            }
        }

        public override void OnChangeMode(MageTower tower, MageTowerMode mode)
        {
            gameObject.SetActive(mode == MageTowerMode.EditMode);
        }
    }
}
