/*
 * Runs a trade window around a static TransferInventory that holds the items staged for the deal.
 * ShowTradeManager must come first: it creates a fresh transfer inventory, binds it to the
 * inventory UI and stores the deal. CancelTrade returns staged items to the seller. SellAll values
 * them, moves them from seller to buyer, and for trades other than gifts charges the buyer and
 * passes an hour. A gift is first offered to the deal's completion callback, and a refusal returns
 * the items and closes the window.
 */
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage
{    
    public class TradeManager : MonoBehaviour
    {
        public GameObject tradeManagerTransform;
        public TextMeshProUGUI tradeText;

        /// <summary>
        /// Static, so every instance shares it. It is null until the first ShowTradeManager and is
        /// replaced with an empty inventory on each later call.
        /// </summary>
        public static Inventory TransferInventory;

        public InventoryUIControler InventoryUIControler;

        TradeInfoData tradeInfoData;


        void OnEnable()
        {            
            Messenger<TradeInfoData>.AddListener(Events.ShowTradeManager, ShowTradeManager);
            Messenger.AddListener(Events.HideTradeManager, CancelTrade);
            Messenger.AddListener(Events.UpdateTradeManagerText, ShowTradeValue);
        }

        void OnDisable()
        {            
            Messenger<TradeInfoData>.RemoveListener(Events.ShowTradeManager, ShowTradeManager);
            Messenger.RemoveListener(Events.HideTradeManager, CancelTrade);
            Messenger.RemoveListener(Events.UpdateTradeManagerText, ShowTradeValue);
        }

        void ShowTradeManager(TradeInfoData tradeDeal)
        {
            // The new inventory starts empty with minSlots set to 32, so nothing staged in an
            // earlier deal carries over.
            TransferInventory = new Inventory { minSlots = 32 };            
            InventoryUIControler.Setup(TransferInventory);
            tradeInfoData = tradeDeal;
            tradeManagerTransform.SetActive(true);
        }

        void Hide()
        {
            tradeManagerTransform.SetActive(false);
        }

        public void CancelTrade()
        {
            // Actual cancel trade operations
            if (!tradeManagerTransform.activeSelf)
            {
                // A hide request while the window is already closed returns here and leaves both
                // inventories untouched.
                return;
            }
            MoveItemsBackToSellerInventory();
            tradeManagerTransform.SetActive(false);
        }


        public void SellAll()
        {
            // The value is taken before the items are moved. GetTradeValue reads
            // TransferInventory, which MoveItemsBackToSellerInventory empties.
            float tradeValue = GetTradeValue();

            if (tradeInfoData.tradeType == TradeInfoData.TradeType.Gift)
            {                
                // A gift's floored value goes to the deal's callback. A false result hands the
                // staged items back to the seller and ends the trade with no transfer.
                if (!tradeInfoData.completionCallback(Mathf.FloorToInt(tradeValue)))
                {
                    MoveItemsBackToSellerInventory();
                    Hide();
                    return;
                }
                else
                {
                    InteractionTalkMenu.TalkMenu(null);
                }
            }

            // References are taken first because the next call empties the transfer inventory. The
            // items go back to the seller so each can then be moved from the seller's inventory to
            // the buyer's.
            var itemsToTransfer = TransferInventory.GetAllItemReferences();            
            MoveItemsBackToSellerInventory();

            foreach (var item in itemsToTransfer)
            {
                tradeInfoData.sellerInventory.Move(tradeInfoData.buyerInventory, item);
            }

            if (tradeInfoData.tradeType != TradeInfoData.TradeType.Gift)
            {
                // The buyer pays the floored total to the seller, and one in-game hour passes.
                // Gifts skip both.
                tradeInfoData.buyerInventory.PayGold(Mathf.FloorToInt(tradeValue), tradeInfoData.sellerInventory);
                Game.Instance.PassHours(1);
            }

            Hide();
        }

        void MoveItemsBackToSellerInventory()
        {
            if (TransferInventory == null)
            {
                DLogger.Error("No TransferInventory was found; could not move items to seller's inventory.",Dlg.Artisan);
                return;
            }
            // TakeAllItems empties the transfer inventory, so a second call finds nothing to
            // return.
            var itemsToReturn = TransferInventory.TakeAllItems();   

            tradeInfoData.sellerInventory.Add(itemsToReturn);
        }
               

        void ShowTradeValue()
        {
            if (TransferInventory == null)
            {
                DLogger.Error("No TransferInventory was found; could not move items to seller's inventory.", Dlg.Artisan);
                return;
            }

            // A missing total label is allowed; the total is then simply not shown.
            if (tradeText == null)
            {
                return;
            }

            tradeText.text = string.Format("Total: {0}", Tag.Gold(GetTradeValue()));       
        }

        /// <summary>
        /// Each item counts at least 1 gold, so worthless items still add to the total. In a town,
        /// the value is adjusted by the town's prices, as a purchase there would be. The sum is
        /// floored.
        /// </summary>
        int GetTradeValue()
        {
            var itemsToTransfer = TransferInventory.GetAllItemReferences();
            float totalValue = 0f;
            foreach (var item in itemsToTransfer)
            {
                float itemValue = item.GetGoldValue();

                // The town is looked up again for every item, so the adjustment follows the
                // player's current location.
                if (Game.Instance.player.currentLocation.GetTownAtLocation() != null)
                {                    
                    itemValue = PriceAdjuster.AdjustBuyPrice(itemValue, item, Game.Instance.player.currentLocation.GetTownAtLocation());
                }
                if (itemValue <= 0.0f)
                {
                    itemValue = 1.0f;
                }
                              
                totalValue += itemValue;
            }
            // For example, outside a town, items worth 2.6, 0 and 1.7 count as 2.6 + 1 + 1.7 =
            // 5.3, which returns 5.
            return Mathf.FloorToInt(totalValue);
        }
    }
}
