/*
 * Runs a shop trade window in which the player either buys from or sells to the current NPC. The
 * shop fills a list of headers and item options, which is filtered by category and by price
 * against market and then built as rows; clicked rows go into a cart backed by a TradeDeal that
 * tracks the amount and base price for each id and the running total. Negotiation spends one of
 * the player's daily persuade checks on a Persuasion skill check and shifts the deal's negotiated
 * percent. Accepting the trade moves items and gold between the player and the merchant's
 * workplace inventory, updates the town's purchase counts and economy, and then resets the cart.
 * Awake calls Init before OnEnable, so the cached child references exist before OnEnable and the
 * button callbacks use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Steamworks;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using Defiance;
using UnityEngine.UI;
using Archmage.Services;
using static Defiance.ExtensionMethodList;
using static Defiance.ExtensionMethodsUnity;
using static Defiance.ExtensionMethodIEnumerable;

namespace Archmage
{
    public class WindowTrade : MonoBehaviour, ITradeFilterController
    {
        #region Clothing Barter Phrases
        
        /// <summary>
        /// These phrase pools are static, so every window instance shares them; OnEnable fills each
        /// pool only while it is empty, so reopening the window does not duplicate lines. Each
        /// offer line keeps a {0:N0} placeholder that CompleteNegotiation formats with the deal
        /// total.
        /// </summary>
        private static List<string> offerlines = new List<string>();
        private static List<string> buyClosers = new List<string>();
        private static List<string> sellClosers = new List<string>();
    
        #endregion
    
        /// <summary>
        /// Raised with the chosen filter and its grouping by OnEnable, SetCategoryFilter and
        /// SetMarketFilter, each without a null check, so something must be subscribed before any
        /// of these run.
        /// </summary>
        public event Action<NPCMenuFilter, NPCMenuFilterButton.Grouping> filterSelected;

        #region Inspector Fields

        [SerializeField] private TMP_Text panelHeaderText;
        [SerializeField] private NPCMenuHeader menuHeaderPrefab;
        [SerializeField] private NPCMenuOption menuOptionPrefab;
        [SerializeField] private NPCMenuFilterButton menuFilterPrefab;
        [SerializeField] private TradeCartItem tradeCartItemPrefab;

        [SerializeField] private Image frameImage;
        [SerializeField] private Sprite shopFrame;
        [SerializeField] private Sprite purchaseFrame;
        [SerializeField] private Sprite buttonActive;
        [SerializeField] private Sprite buttonInactive;

        [SerializeField] private List<GameObject> marketFilterObjects;

        #endregion

        /// <summary>
        /// Null while no cart is open: OnEnable and CloseCart clear it, OpenCart creates it, and
        /// FinishTrade replaces it with an empty deal. AddItemToCart, RemoveItemFromCart,
        /// AcceptTrade and CompleteNegotiation all dereference it.
        /// </summary>
        public TradeDeal deal;
        public bool SellToNPC => sellToNPC;

        /// <summary>
        /// Unfiltered headers and options that the shop supplies through AddItemToList; DisplayMenu
        /// renders from it and ClearMenu empties it.
        /// </summary>
        private List<NPCMenuItemData> optionData = new List<NPCMenuItemData>();
        /// <summary>
        /// Categories that already have a filter button, so DisplayMenu asks for each category at
        /// most once until ClearMenu resets the set.
        /// </summary>
        private HashSet<NPCMenuFilter> filterButtonCategories =
            new HashSet<NPCMenuFilter>();

        private readonly string baseFilterPath = "Textures/icons/MenuFilters/";

        private List<NPCMenuFilterButton> generatedFilterButtons =
            new List<NPCMenuFilterButton>();

        private GameObject tradeCartPanel;

        private List<GameObject> tradingLockedEffects;
        
        private Transform filterPanel;

        private Transform optionsContent;
        private Transform tradeCartContent;

        private TMP_Text cartActionText;
        private TMP_Text cartGoldText;

        private TMP_Text countersRemainingText;

        private NPCMenuFilterButton allFilter;
        private NPCMenuFilterButton allMarketFilter;
        private NPCMenuFilterButton aboveMarketFilter;
        private NPCMenuFilterButton belowMarketFilter;

        private bool tradingLocked;

        /// <summary>
        /// Holds one TradeCartItem row per id in deal.itemAmountsInCart; AddItemToCart finds an
        /// existing row by matching the row data's id.
        /// </summary>
        private List<TradeCartItem> itemsInCart = new List<TradeCartItem>();

        /// <summary>
        /// True while the player is selling to the NPC. Only BuyToggle sets it, apart from the
        /// reset in OnEnable, and it decides the cart label, the gold warning, which branch
        /// AcceptTrade takes and the sign of negotiated adjustments.
        /// </summary>
        private bool sellToNPC;
        private Building shop;
        /// <summary>
        /// Remembered so that CloseCart can show the buy/sell toggle again after OpenCart has
        /// hidden it.
        /// </summary>
        private bool sellEnabled;

        /// <summary>
        /// Guards Init so the button listeners are added only once, even though the shop may call
        /// Init directly as well as through Awake.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Icon file names under baseFilterPath, keyed by filter. GetFilterSprite indexes this
        /// table directly, so a filter absent from it, such as AboveMarket or BelowMarket, throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<NPCMenuFilter, string> filterIcons =
            new Dictionary<NPCMenuFilter, string>
            {
                {NPCMenuFilter.All,           "" },
                {NPCMenuFilter.Action,        "FilterAction" },
                {NPCMenuFilter.Food,          "FilterFood" },
                {NPCMenuFilter.Drink,         "FilterDrink" },
                {NPCMenuFilter.Sleep,         "FilterSleep" },
                {NPCMenuFilter.HireHero,      "FilterHireHero" },
                {NPCMenuFilter.Armor,         "FilterArmor" },
                {NPCMenuFilter.Weapon,        "FilterWeapon" },
                {NPCMenuFilter.Gear,          "FilterGear" },
                {NPCMenuFilter.Goods,         "FilterGoods" },
                {NPCMenuFilter.Materials,     "FilterMaterials" },
                {NPCMenuFilter.Treasure,      "FilterTreasure" },
                {NPCMenuFilter.DraftAnimal,   "FilterDraftAnimal" },
                {NPCMenuFilter.BookPassage,   "FilterBookPassage" },
                {NPCMenuFilter.Administration,"FilterAdministration" },
                {NPCMenuFilter.Loan,          "FilterLoan" },
                {NPCMenuFilter.Slave,         "FilterSlave" },
            };

        private GameObject buyToggleButtonPanel;
        private Button buyButton;
        private Button sellButton;
        private Button leaveButton;

        private Scrollbar tradeScrollbar;
        private Scrollbar cartScrollbar;

        private Button purchaseButton;

        private Button softBarterButton;
        private Button hardBarterButton;

        /// <summary>
        /// Public lookup from an item tag to the menu category it is listed under. Several tags
        /// fold into one filter: Ale, Spirit and Wine all map to Drink, and ItemTag.None falls
        /// under Gear.
        /// </summary>
        public static readonly Dictionary<ItemTag, NPCMenuFilter> CategoryToFilter = new Dictionary<ItemTag, NPCMenuFilter>
        {
            {ItemTag.Ale,           NPCMenuFilter.Drink},
            {ItemTag.Armor,         NPCMenuFilter.Armor},
            {ItemTag.Art,           NPCMenuFilter.Treasure},
            {ItemTag.Boat,          NPCMenuFilter.Gear},
            {ItemTag.Book,          NPCMenuFilter.Treasure},
            {ItemTag.Clothing,      NPCMenuFilter.Armor},
            {ItemTag.DungeonKey,    NPCMenuFilter.Treasure},
            {ItemTag.Dye,           NPCMenuFilter.Materials},
            {ItemTag.Equipment,     NPCMenuFilter.Armor},
            {ItemTag.Fish,          NPCMenuFilter.Food},
            {ItemTag.Flower,        NPCMenuFilter.Goods},
            {ItemTag.Food,          NPCMenuFilter.Food},
            {ItemTag.Furniture,     NPCMenuFilter.Goods},
            {ItemTag.Gear,          NPCMenuFilter.Gear},
            {ItemTag.Gem,           NPCMenuFilter.Treasure},
            {ItemTag.Grain,         NPCMenuFilter.Goods},
            {ItemTag.Glass,         NPCMenuFilter.Goods},
            {ItemTag.Herb,          NPCMenuFilter.Materials},
            {ItemTag.Jewelry,       NPCMenuFilter.Goods},
            {ItemTag.Livestock,     NPCMenuFilter.Goods},
            {ItemTag.Marble,        NPCMenuFilter.Goods},
            {ItemTag.Meat,          NPCMenuFilter.Food},
            {ItemTag.Metal,         NPCMenuFilter.Goods},
            {ItemTag.None,          NPCMenuFilter.Gear},
            {ItemTag.Paper,         NPCMenuFilter.Goods},
            {ItemTag.Potion,        NPCMenuFilter.Goods},
            {ItemTag.Powder,        NPCMenuFilter.Materials},
            {ItemTag.Spirit,        NPCMenuFilter.Drink},
            {ItemTag.StainedGlass,  NPCMenuFilter.Materials},
            {ItemTag.Stone,         NPCMenuFilter.Materials},
            {ItemTag.Textile,       NPCMenuFilter.Goods},
            {ItemTag.Tool,          NPCMenuFilter.Goods},
            {ItemTag.Weapon,        NPCMenuFilter.Weapon},
            {ItemTag.Wine,          NPCMenuFilter.Drink},
            {ItemTag.Wood,          NPCMenuFilter.Materials},
            {ItemTag.LandClaim,     NPCMenuFilter.Treasure},
        };

        /// <summary>
        /// The two filters are independent; ApplyFilters applies both, so an option stays visible
        /// only if it passes each one.
        /// </summary>
        private NPCMenuFilter categoryFilter;
        private NPCMenuFilter marketFilter;

        /// <summary>
        /// Init runs here so the cached references and listeners exist before OnEnable, which on
        /// the same object runs after Awake.
        /// </summary>
        private void Awake()
        {
            Init();
        }

        private void OnEnable()
        {
            // Each opening starts unfiltered, and the two invokes tell listeners that All is now
            // selected in both groupings.
            categoryFilter = NPCMenuFilter.All;
            marketFilter   = NPCMenuFilter.All;

            filterSelected.Invoke(NPCMenuFilter.All, NPCMenuFilterButton.Grouping.Category);
            filterSelected.Invoke(NPCMenuFilter.All, NPCMenuFilterButton.Grouping.Market);

            sellToNPC = false;
            deal      = null;

            tradingLocked = false;
            // A new list rather than a cleared one; OnDisable has already destroyed the old row
            // objects through tradeCartContent.
            itemsInCart   = new List<TradeCartItem>();

            // These lookups are lazy and the null checks make each listener below get added only
            // once across repeated enables, so one click calls AcceptTrade or a negotiation
            // exactly once.
            if (tradeScrollbar == null)
            {
                tradeScrollbar = transform.gameObject.GetChildByCustomTag<Scrollbar>("Trade Scrollbar", true);
            }

            if (cartScrollbar == null)
            {
                cartScrollbar = transform.gameObject.GetChildByCustomTag<Scrollbar>("Cart Scrollbar", true);
            }

            if (purchaseButton == null)
            {
                purchaseButton = transform.gameObject.GetChildByCustomTags<Button>(new string[]{"Purchase Button"});
                purchaseButton.onClick.AddListener(AcceptTrade);
            }

            if (softBarterButton == null)
            {
                softBarterButton = transform.gameObject.GetChildByCustomTags<Button>(new string[]{"Barter Soft Button"});
                softBarterButton.onClick.AddListener(NegotiateSoft);
            }
            
            if (hardBarterButton == null)
            {
                hardBarterButton = transform.gameObject.GetChildByCustomTags<Button>(new string[]{"Barter Hard Button"});
                hardBarterButton.onClick.AddListener(NegotiateHard);
            }
            
            // The conversation's primary character acts as the merchant: negotiation reads its
            // modifier and memory, and AcceptTrade uses its workplace inventory as the merchant's
            // stock.
            _npc = SystemConversation.Instance.GetCharacterPrimary();
            // persuadeChecks may have changed since the window was last open, so the barter
            // buttons and the counter text are refreshed on every enable.
            UpdateCounterButtons();
            UpdateCountersRemainingText();

            if (offerlines.None())
            {
                offerlines.Add("How about " + Tag.Highlight("{0:N0}") + "?");
                offerlines.Add("I think " + Tag.Highlight("{0:N0}") + " is fair.");
                offerlines.Add("Let's agree on " + Tag.Highlight("{0:N0}") + "?");
                offerlines.Add("What about " + Tag.Highlight("{0:N0}") + "?");
                offerlines.Add("Surely " + Tag.Highlight("{0:N0}") + " is reasonable?");
            }

            if (buyClosers.None())
            {
                buyClosers.Add("Agreed we'll purchase them!");
                buyClosers.Add("Done, we'll take the lot.");
                buyClosers.Add("Fine we'll take them, just leave!");
                buyClosers.Add("If only more honest traders would travel here, we'll take them though.");
                buyClosers.Add("Oh well, maybe I can sell these to some other fool, we'll take them.");
                buyClosers.Add("Very well, we'll buy them.");
                buyClosers.Add("You are a rogue! We'll take them anyway.");
                buyClosers.Add("You are robbing me, but we'll take them anyway.");
                buyClosers.Add("You insult my intelligence, but we'll buy them anyway.");
                buyClosers.Add("Very well, we'll take that offer.");
                buyClosers.Add("You will put me out of business, I'll take your offer.");
            }

            if (sellClosers.None())
            {
                sellClosers.Add("Cheapskate.  Here, take them and leave me alone.");
                sellClosers.Add("I hate haggling, they're all yours");
                sellClosers.Add("I PAID more than that! But we'll sell them to you anyway.");
                sellClosers.Add("I could have twice that much in the Endrocan Empire, but they're yours.");
                sellClosers.Add("SOLD! Come back anytime!");
                sellClosers.Add("(Sigh) Very well, pay up and take them away.");
                sellClosers.Add("Very well, we'll take that offer.");
                sellClosers.Add("You will put me out of business, I'll take your offer.");
                sellClosers.Add("You are a shrewd trader, they're all yours.");
            }

            // Defers setting the scrollbar sizes to the end of this frame, after this frame's UI
            // updates have run.
            StartCoroutine(SizeScrollbarsAtEndOfFrame());

            // Subscribed on enable and removed in OnDisable, so rebuilds only happen while the
            // window is showing.
            Messenger.AddListener(Events.EquipmentUpdated, OnPlayerEquipmentUpdated);
            Messenger.AddListener(Events.UseItem, OnUseItem);
        }

        private void OnDisable()
        {
            // During shutdown Game.Instance may be gone, so the steps that reach the game, the HUD
            // and the shop menu are skipped. BuyToggle runs before shop is cleared, so it can
            // still rebuild the list in buying mode.
            ClearMenuGUI();
            if (Game.Instance != null)
            {
                BuyToggle(true);
                CloseCart();
            }
            
            shop = null;
            tradeCartContent.DestroyAllChildren();

            // Clears the lock flag and hides the locked effects, so the next opening starts
            // unlocked.
            Unlock();
            ToggleMarketFilters(false);

            sellEnabled = false;

            itemsInCart?.Clear();

            Messenger.RemoveListener(Events.EquipmentUpdated, OnPlayerEquipmentUpdated);
            Messenger.RemoveListener(Events.UseItem, OnUseItem);
        }

        /// <summary>
        /// A change of equipment can change both what the player can buy and what they can sell, so
        /// the list is rebuilt in either direction; Wait blocks until the shop's call completes.
        /// </summary>
        private void OnPlayerEquipmentUpdated()
        {
            shop?.ShowGenericSellableMenu().Wait();
        }

        /// <summary>
        /// Using an item only changes the player's own goods, so the list is rebuilt only in sell
        /// mode.
        /// </summary>
        private void OnUseItem()
        {
            if (sellToNPC)
            {
                shop?.ShowGenericSellableMenu().Wait();
            }
        }

        /// <summary>
        /// Finds the panels, texts, filter buttons and toggle buttons by custom tag and wires their
        /// callbacks. It then runs and clears the queued runWhenInitialized handlers, and only
        /// after that sets _initialized.
        /// </summary>
        public void Init()
        {
            if (_initialized)
                return;

            // Found first because the next three text lookups search under this panel rather than
            // under the whole window.
            tradeCartPanel     = transform.gameObject.GetChildByCustomTags("Cart Panel");
            filterPanel        = transform.gameObject.GetChildByCustomTag<Transform>("Filter Panel", true);
            optionsContent     = transform.gameObject.GetChildByCustomTag<Transform>("Options Content", true);
            tradeCartContent   = transform.gameObject.GetChildByCustomTag<Transform>("Cart Content", true);
            cartActionText     = tradeCartPanel.GetChildByCustomTag<TMP_Text>("Action Text", true);
            cartGoldText       = tradeCartPanel.GetChildByCustomTag<TMP_Text>("Cart Gold Text", true);
            countersRemainingText   = tradeCartPanel.GetChildByCustomTag<TMP_Text>("Counters Remaining Text", true);

            allFilter          = transform.gameObject.GetChildByCustomTag<NPCMenuFilterButton>("All Filter", true);
            allMarketFilter    = transform.gameObject.GetChildByCustomTag<NPCMenuFilterButton>("All Market Filter", true);
            aboveMarketFilter  = transform.gameObject.GetChildByCustomTag<NPCMenuFilterButton>("Above Market Filter", true);
            belowMarketFilter  = transform.gameObject.GetChildByCustomTag<NPCMenuFilterButton>("Below Market Filter", true);

            // The All button belongs to the Category grouping and the other three to the Market
            // grouping; each passes its own filter value to the matching setter when clicked.
            allFilter.Init(this, NPCMenuFilter.All, NPCMenuFilterButton.Grouping.Category, cat => SetCategoryFilter(cat));
            allMarketFilter.Init(this, NPCMenuFilter.All, NPCMenuFilterButton.Grouping.Market, filter => SetMarketFilter(filter));
            aboveMarketFilter.Init(this, NPCMenuFilter.AboveMarket, NPCMenuFilterButton.Grouping.Market, filter => SetMarketFilter(filter));
            belowMarketFilter.Init(this, NPCMenuFilter.BelowMarket, NPCMenuFilterButton.Grouping.Market, filter => SetMarketFilter(filter));

            leaveButton            = transform.gameObject.GetChildByCustomTag<Button>("Leave Button", true);
            buyToggleButtonPanel   = transform.gameObject.GetChildByCustomTag("Buy Toggle Buttons", true);
            buyButton              = transform.gameObject.GetChildByCustomTag<Button>("Buy Button", true);
            sellButton             = transform.gameObject.GetChildByCustomTag<Button>("Sell Button", true);

            buyButton.onClick.AddListener(  () => BuyToggle(true));
            sellButton.onClick.AddListener(() => BuyToggle(false));

            leaveButton.onClick.AddListener(Leave);

            // Every object tagged this way is shown or hidden together by SetLocked.
            tradingLockedEffects = transform.gameObject.GetChildrenByCustomTag("Trading Locked", true);

            // Handlers queued before initialization run once here; because the event is cleared
            // and never raised again, a handler added after Init never runs.
            runWhenInitialized?.Invoke();
            runWhenInitialized = null;
            _initialized       = true;
        }

        public event Action runWhenInitialized;

        public void SetHeader(string text)
        {
            panelHeaderText.text = text;
        }

        /// <summary>
        /// The toggle is visible only when selling is allowed and the cart is closed; OpenCart
        /// hides it and CloseCart restores it from sellEnabled.
        /// </summary>
        public void EnableSellButton(bool enableSell)
        {
            buyToggleButtonPanel.SetActive(enableSell && !tradeCartPanel.activeInHierarchy);
            sellEnabled = enableSell;
        }

        public void ToggleMarketFilters(bool active)
        {
        }

        /// <summary>
        /// The registered shop is the source that BuyToggle, DisplayMenu and the event handlers ask
        /// to rebuild the list.
        /// </summary>
        public void RegisterSeller(Building building)
        {
            shop = building;
        }

        public void AddTradeHeader(NPCMenuHeaderData data)
        {
        }

        private void AddTradeHeaderInternal(NPCMenuHeaderData data)
        {
            optionData.Add(data);
        }

        public void AddItemToList(NPCMenuOptionData data)
        {
            AddItemInternal(data);
        }

        /// <summary>
        /// When a deal exists, the amount already in the cart is subtracted so the list shows what
        /// remains: an option of 5 with 2 in the cart is listed as 3, and with all 5 in the cart it
        /// drops to 0 and is left out. The option data is changed in place.
        /// </summary>
        private void AddItemInternal(NPCMenuOptionData data)
        {
            if (deal != null)
            {
                if (data.id == null)
                {
                    DLogger.Error($"Tried to add an item {data.name} with a null id to trade list", ProcessTag.UI);
                }
                else if (deal.itemAmountsInCart.ContainsKey(data.id)) data.quantity -= deal.itemAmountsInCart[data.id];
            }
            
            
            // A null quantity means the option has no count, and it is always listed; the HasValue
            // check is needed because a null nullable compared with 0 gives false.
            if (data.quantity > 0 || !data.quantity.HasValue)
            {
                optionData.Add(data);
            }
        }

        /// <summary>
        /// Returns 0 when there is no deal or when the id has nothing in the cart.
        /// </summary>
        public int GetCartQuantity(NPCMenuOptionData data)
        {
            if (deal != null && deal.itemAmountsInCart.ContainsKey(data.id))
            {
                return deal.itemAmountsInCart[data.id];
            }

            return 0;
        }

        /// <summary>
        /// Does nothing while trading is locked. It opens the cart first if it is hidden, which
        /// also creates the deal that the lookups below need.
        /// </summary>
        public void AddItemToCart(NPCMenuOptionData data, int quantity, Action cartItemClicked)
        {
            if (tradingLocked) return;
            
            Player.Log($"Player is adding {data.name} with quantity {quantity} to their cart");
            
            if (!tradeCartPanel.activeSelf)
            {
                OpenCart();
            }

            TradeCartItem foundItem = null;

            // For an id already in the cart, a counted option adds to the existing amount, for
            // example 3 plus 2 gives 5. An option without a count has its added quantity forced to
            // 0, so repeat clicks leave the amount and the total unchanged.
            if (deal.itemAmountsInCart.ContainsKey(data.id))
            {
                foundItem = itemsInCart.FirstOrDefault(cartItem => cartItem.Data.id == data.id);

                if(data.quantity.HasValue)
                    deal.itemAmountsInCart[data.id] += quantity;
                else
                    quantity = 0;
            }
            else
            {
                // A new id gets a row placed first, so the newest item sits at the top. Its amount
                // and its adjusted price at this moment are recorded in the deal.
                foundItem = Instantiate(tradeCartItemPrefab, tradeCartContent);
                itemsInCart.Add(foundItem);

                foundItem.transform.SetAsFirstSibling();
                deal.itemAmountsInCart.Add(data.id, quantity);
                deal.itemBasePricesInCart.Add(data.id, data.adjustedPrice);
            }

            // The row shows the running cart amount, and its click callback is replaced with the
            // one from this call.
            foundItem.UpdateUI(data, deal.itemAmountsInCart[data.id]);
            foundItem.cartItemClicked = cartItemClicked;

            // Only this call's quantity is added to the base total, for example 2 at 15 adds 30,
            // and 0 for a repeat of an option without a count.
            deal.AdjustBaseTotal(data.adjustedPrice * quantity);
            SetCartGoldText(deal.GetTotal());
        }

        /// <summary>
        /// Paired with CloseCart, which puts the window back at its own x position and swaps the
        /// frame sprite back.
        /// </summary>
        private void OpenCart()
        {
            var lp = transform.localPosition;
            lp.x   = -142;
            transform.localPosition = lp;

            tradeCartPanel.SetActive(true);
            // The label follows the current direction. An existing deal is kept, so reopening does
            // not lose its items or negotiated percent.
            cartActionText.text = sellToNPC ? "Sell" : "Purchase";

            // Set Cart State Default
            if (deal == null)
            {
                deal = new TradeDeal();
            }

            frameImage.sprite = purchaseFrame;
            // Hidden while the cart is open, so the trade direction cannot change under a filled
            // cart.
            buyToggleButtonPanel.SetActive(false);
        }

        /// <summary>
        /// Does nothing while trading is locked. With more than 3 in the cart a slider asks how
        /// many to remove, up to the row's quantity; with 3 or fewer one unit is removed per click.
        /// For example, 4 in the cart opens the slider and 3 removes one.
        /// </summary>
        public void RemoveItemFromCart(TradeCartItem tradeItem)
        {
            if (tradingLocked) return;

            if (deal.itemAmountsInCart[tradeItem.Data.id] > 3)
            {
                Messenger<string, float, Action<float>>.Broadcast(
                    Events.StartSliderTransfer
                  , $"Amount of {tradeItem.Data.name}"
                  , tradeItem.Quantity
                  , amount => RemoveQuantityOfItemFromCart(tradeItem, (int)amount)
                );
            }
            else
            {
                RemoveQuantityOfItemFromCart(tradeItem, 1);
            }
        }

        /// <summary>
        /// Lowers both the cart amount and the row data's quantity, then runs the callback the row
        /// was given in AddItemToCart.
        /// </summary>
        private void RemoveQuantityOfItemFromCart(TradeCartItem tradeItem, int quantity)
        {
            Player.Log($"Player is removing {quantity} of {tradeItem.Data.name} from their cart");

            var tradeData = tradeItem.Data;

            deal.itemAmountsInCart[tradeData.id] -= quantity;
            tradeData.quantity                   -= quantity;
            tradeItem.cartItemClicked?.Invoke();

            // When an id reaches 0, its row is destroyed and the id is dropped from both deal
            // dictionaries, so a later add creates a fresh row.
            if (deal.itemAmountsInCart[tradeData.id] == 0)
            {
                Destroy(tradeItem.gameObject);
                itemsInCart.Remove(tradeItem);
                deal.itemAmountsInCart.Remove(tradeData.id);
                deal.itemBasePricesInCart.Remove(tradeData.id);
            }
            else
            {
                tradeItem.UpdateUI(tradeItem.Data, deal.itemAmountsInCart[tradeData.id]);
            }

            // Takes back the adjusted price times the removed quantity; removing 2 at 15 subtracts
            // 30 from the base total.
            deal.AdjustBaseTotal(-1 * tradeItem.Data.adjustedPrice * quantity);

            SetCartGoldText(deal.GetTotal());

            // Closes the cart once the amounts across all ids add up to nothing or less.
            if (deal.itemAmountsInCart.Sum(key => key.Value) <= 0)
                CloseCart();
        }

        /// <summary>
        /// Discarding the deal also discards any negotiated percent. BuyToggle then reapplies the
        /// current direction, which rebuilds the list through the shop and empties the cart rows.
        /// </summary>
        private void CloseCart()
        {
            var lp = transform.localPosition;
            lp.x   = 8;
            transform.localPosition = lp;

            tradeCartPanel.SetActive(false);

            HUDController.Instance.ToggleStandardVerbs(false);

            deal = null;

            frameImage.sprite = shopFrame;

            buyToggleButtonPanel.SetActive(sellEnabled);
            BuyToggle(!sellToNPC);
        }

        /// <summary>
        /// After the cart closes, the gold text, rows and row list are reset, and a fresh empty
        /// deal replaces the null left by CloseCart, so code that reads deal afterwards finds an
        /// empty one.
        /// </summary>
        public void FinishTrade()
        {
            CloseCart();

            SetCartGoldText(0);
            tradeCartContent.DestroyAllChildren();
            itemsInCart.Clear();
            deal = new TradeDeal();
            
            HUDController.Instance.currentScene.UpdateGUI();
        }

        /// <summary>
        /// Works from a copy of optionData, so the loops below are unaffected by the list being
        /// changed while rows are built.
        /// </summary>
        public void DisplayMenu()
        {
            var rawOption = new List<NPCMenuItemData>(optionData);

            // Apply Filters
            var filteredOptions = ApplyFilters(optionData);

            ClearMenuGUI();

            WindowTradeData data = new WindowTradeData();
            data.establishment = shop;
            // Price adjustments against market are shown only while the player stands in a
            // Marketplace.
            if (Game.Instance.player.currentLocation is Marketplace)
                data.displayMarketAdjustments = true;
            
            // Headers fail the as-cast and are skipped. Each option's action gets a handler,
            // appended after its existing ones, that rebuilds the list through the shop after a
            // selection so the remaining quantities refresh.
            for (var index = 0; index < rawOption.Count; index++)
            {
                var itemData = rawOption[index] as NPCMenuOptionData;
                
                if (itemData != null && shop != null)
                {
                    itemData.action += service =>
                    {
                        shop.ShowGenericSellableMenu().Wait();
                    };                }
            }
            
            foreach (var option in filteredOptions)
            {
                NPCMenuItem menuOption;

                // Options and headers use different prefabs, and both receive the same shared
                // display data.
                if (option is NPCMenuOptionData)
                {
                    menuOption = Instantiate(menuOptionPrefab, optionsContent);
                }
                else
                {
                    menuOption = Instantiate(menuHeaderPrefab, optionsContent);
                }

                menuOption.SetItemData(option, data);
            }

            // Filter buttons come from the unfiltered list, so a category keeps its button even
            // while the current filter hides its rows.
            foreach (var option in rawOption)
            {
                if (option.filter != NPCMenuFilter.All && !filterButtonCategories.Contains(option.filter))
                {
                    AddFilterButton(option.filter);
                }
            }
        }

        /// <summary>
        /// Generated filter buttons are detached from this controller before they are destroyed.
        /// The category set is cleared so the next DisplayMenu can request buttons again.
        /// </summary>
        public void ClearMenu()
        {
            optionData.Clear();

            filterButtonCategories.Clear();

            for (var index = generatedFilterButtons.Count - 1; index >= 0; index--)
            {
                generatedFilterButtons[index].DiscardController();
                Destroy(generatedFilterButtons[index].gameObject);
            }

            generatedFilterButtons.Clear();

            ClearMenuGUI();
        }

        /// <summary>
        /// Returns quietly when the options container was not found, so callers such as OnDisable
        /// need no check of their own.
        /// </summary>
        private void ClearMenuGUI()
        {
            Transform options = optionsContent;

            if (options == null)
                return;

            options.DestroyAllChildren();
        }

        /// <summary>
        /// Only a purchase is checked against the player's gold. A total of 120 with 100 gold in
        /// hand is wrapped in the bad style; a sale is never flagged.
        /// </summary>
        private void SetCartGoldText(int value)
        {
            cartGoldText.text = $"Agree {value:N0} {Tag.IconGold()}";

            if (!sellToNPC && value > Game.Instance.player.inventory.Gold)
                cartGoldText.text = Tag.Bad(cartGoldText.text);
        }
        
        private void UpdateCountersRemainingText()
        {
            countersRemainingText.text = $"Counters Remaining Today: {Game.Instance.player.persuadeChecks}";
        }

        /// <summary>
        /// Null whenever no cart is open.
        /// </summary>
        public string DealOutput => deal?.GetDealOfferText();

        #region Locking

        public bool IsLocked()
        {
            return tradingLocked;
        }

        public void Lock()
        {
            SetLocked(true);
        }

        public void Unlock()
        {
            SetLocked(false);
        }

        /// <summary>
        /// While locked, AddItemToCart and RemoveItemFromCart ignore input, and every tagged locked
        /// effect mirrors the state.
        /// </summary>
        private void SetLocked(bool state)
        {
            tradingLocked = state;
            foreach (var tradingLockedEffect in tradingLockedEffects) tradingLockedEffect.SetActive(state);
        }

        #endregion

        #region Button Callbacks

        /// <summary>
        /// Swaps the active sprite between the two buttons, sets the direction, and asks the shop
        /// to rebuild the list for it. Cart rows are destroyed and the panel hidden, but the deal
        /// is left as it is.
        /// </summary>
        private void BuyToggle(bool buying)
        {
            var buyImage  = buyButton.GetComponent<Image>();
            var sellImage = sellButton.GetComponent<Image>();

            buyImage.sprite  = buying ? buttonActive : buttonInactive;
            sellImage.sprite = buying ? buttonInactive : buttonActive;

            sellToNPC = !buying;

            shop?.ShowGenericSellableMenu().Wait();
            tradeCartContent.DestroyAllChildren();
            tradeCartPanel.SetActive(false);
        }

        private void Leave()
        {
            Game.Instance.TravelToParentLocation();
        }

        #endregion

        #region Tests

        /// <summary>
        /// Lets spend tracking record a marketplace purchase by the deal's total at the time it is
        /// converted to a string.
        /// </summary>
        private class SpendItemMarketplace : SpendDetails.ISpendItem
        {
            public TradeDeal deal;

            public string ToTrackingFriendlyString()
            {
                return $"{deal.GetTotal()}";
            }
        }
        
        /// <summary>
        /// The town is looked up from the player's position, and the merchant's stock is the
        /// workplace inventory of the NPC cached in OnEnable.
        /// </summary>
        private void AcceptTrade()
        {
            var deal_total    = deal.GetTotal();
            var town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);

            var merchantIog = _npc.Job.workplace.inventory;

            if (sellToNPC)
            {
                Player.Log($"Player sold the items in their cart for {deal_total}");
                
                var playerIog = Game.Instance.player.inventory;
                // Each id with a positive amount is sold one unit at a time. The commodity
                // category is taken once from the first item's tags, and the town's purchase count
                // for that category rises by one per unit; selling 3 items of one category raises
                // its count by 3.
                foreach (var (key, value) in deal.itemAmountsInCart)
                {
                    string itemId   = key;
                    var itemCount = value;

                    if (itemCount <= 0)
                    {
                        DLogger.Error($"Item with id {itemId} has <= 0 quantity in cart. This shouldn't happen.",
                                      ErrorSeverity.UserPrevented,
                                      ProcessTag.Marketplace);
                        continue;
                    }
                    
                    // Looked up again inside the loop because each Move takes the current unit out
                    // of the player's inventory.
                    var item = playerIog.GetItemWithId(itemId);
                    ItemTag itemCategory = town.GetCommodityTag(item.GetItemTags());
                        
                    for (var i = 0; i < itemCount; ++i)
                    {
                        item = playerIog.GetItemWithId(itemId);
                        playerIog.Move(merchantIog, item);
                        if (town.itemsPurchased.ContainsKey(itemCategory))
                        {
                            town.itemsPurchased[itemCategory] += 1;
                        }
                        else
                        {
                            town.itemsPurchased.Add(itemCategory, 1);
                        }
                    }
                }

                // Gold is paid in one sum after all the items have moved.
                playerIog.AddGold(deal_total);
                _npc?.DoBusiness($"Sell {deal_total}");
            }
            else //buying
            {
                // A purchase with too little gold changes nothing and only tells the player why.
                if (Game.Instance.player.inventory.Gold < deal_total)
                {
                    Player.Log($"Player tried to make a purchase for {deal_total}, but they only have {Game.Instance.player.inventory.Gold}");
                    SystemConversation.SetPrimaryConversationText($"You don't have enough gold.");
                    return;
                }

                // Nor does anything change hands when the player's inventory can't hold the whole cart.
                if (!Game.Instance.player.inventory.HasRoomFor(deal.itemAmountsInCart.SelectMany(x => Enumerable.Repeat(merchantIog.GetItemWithId(x.Key), x.Value)).ToList()))
                {
                    SystemConversation.SetPrimaryConversationText("You don't have enough space for that.");
                    return;
                }
                
                Player.Log($"Player bought the items in their cart for {deal_total}");

                // The full total is deducted before any item moves.
                Game.Instance.SpendPockets(deal_total, 
                                           new SpendDetails
                                           {
                                               reason = SpendReason.Marketplace, item = new SpendItemMarketplace
                                               {
                                                   deal = deal
                                               }
                                           });

                foreach (var (key, value) in deal.itemAmountsInCart)
                {
                    string itemId   = key;
                    int    itemCount = value;
                    Item   item = null;
                    
                    // Each unit is cloned into the player's inventory, and the loop stops at the
                    // first add that fails. The merchant's original is removed only after a
                    // successful add, and both copies record the deal's adjusted price for this
                    // id.
                    for (var i = 0; i < itemCount; ++i)
                    {
                        item = merchantIog.GetItemWithId(itemId);

                        var itemClone = item.Clone();

                        if (!Game.Instance.player.inventory.Add(itemClone, true))
                            break; // inventory probably full, stop sale here

                        merchantIog.Remove(item);

                        item.purchasePrice        = deal.GetItemAdjustedPrice(itemId);
                        itemClone.purchasePrice   = item.purchasePrice;
                    }

                    // item stays null only when the loop body never runs, for example with a count
                    // of zero.
                    if (item == null)
                    {
                        DLogger.Error($"Item with id {itemId} was null after moving, so cannot update town purchase limits.");
                        continue;
                    }
                    
                    // Buying lowers the town's count for the category by the cart amount, the
                    // reverse of the rise that selling causes.
                    ItemTag itemCategory = town.GetCommodityTag(item.GetItemTags());
                    if (town.itemsPurchased.ContainsKey(itemCategory))
                    {
                        town.itemsPurchased[itemCategory] -= itemCount;
                    }
                    else
                    {
                        town.itemsPurchased.Add(itemCategory, -itemCount);
                    }

                    
                    // Raised once per id, with the last unit moved and its purchase price.
                    Building.ItemPurchasedExternalInvoke(Game.Instance.CurrentNPC, item, item.purchasePrice);
                }
                
                _npc?.DoBusiness($"Buy {deal_total}");
            }

            // GetCloser is given the player's direction: a player sale draws from buyClosers,
            // where the merchant is buying, and a purchase draws from sellClosers.
            SystemConversation.SetPrimaryConversationText(GetCloser(sellToNPC));

            town?.AdjustEconomy(1f);
            FinishTrade();
        }

        #endregion

        #region Negotiations

        /// <summary>
        /// Both barter buttons are disabled once the player has no persuade checks left.
        /// </summary>
        private void UpdateCounterButtons()
        {
            bool disableCounterButtons = Game.Instance.player.persuadeChecks < 1;
            softBarterButton.interactable = !disableCounterButtons;
            hardBarterButton.interactable = !disableCounterButtons;
        }

        
        /// <summary>
        /// Set by NegotiateSoft or NegotiateHard, then raised in Negotiate by the NPC's modifier
        /// before CompleteNegotiation reads it. _hard doubles the adjustment and selects the
        /// harsher failure penalty.
        /// </summary>
        private int _difficultyCheck;
        private bool _hard;
        private const int DifficultyCheckSoft = 10;
        private const int DifficultyCheckHard = 20;

        private Character _npc;
        private void NegotiateSoft()
        {
            Player.Log("Player is attempting a soft negotiation at a Market");
            _hard = false;
            _difficultyCheck = DifficultyCheckSoft;
            Negotiate();
        }

        private void NegotiateHard()
        {
            Player.Log("Player is attempting a hard negotiation at a Market");
            _hard = true;
            _difficultyCheck = DifficultyCheckHard;
            Negotiate();
        }

        /// <summary>
        /// The check is spent before the roll, so a failed attempt still costs one. With the soft
        /// difficulty of 10 and a modifier of 2, the card check is made against 12.
        /// </summary>
        private void Negotiate()
        {
            Game.Instance.player.persuadeChecks--;
            UpdateCounterButtons();
            UpdateCountersRemainingText();
            _difficultyCheck += _npc.WellBeingPersuadeModifier();
            EventCardManager.CardSkillCheck(Stat.Persuasion, _difficultyCheck, CompleteNegotiation);
        }

        /// <summary>
        /// Called back by the card skill check with its roll. Both success and failure texts end on
        /// a random offer line filled with the new total.
        /// </summary>
        public void CompleteNegotiation(int roll)
        {
            
            var testResult = Game.Instance.player.SkillCheck(Stat.Persuasion, _difficultyCheck,
                _npc.WellBeingPersuadeModifier(), roll);
            //Default values
            var increaseSkill = false;
            var resultText = "";
            var outcomeResult = "skillup";
            var title = "Success!";
            // The adjustment is the roll's margin over the difficulty, raised to at least 3 and
            // doubled for a hard attempt. A roll of 14 against 12 gives 2, raised to 3, or 6 if
            // hard; a roll of 25 against 20 gives 10 if hard.
            var variance = testResult.roll - _difficultyCheck;
            if (variance < 3) variance = 3;
            if (_hard) variance *= 2;
            // The multiplier is -1 when buying and +1 when selling, so every percent change takes
            // its sign from the trade direction.
            var discountMultiplier = 1;
            if(!sellToNPC) discountMultiplier = -1;
            
            if (testResult.testResult == TestResult.Success)
            {
                resultText = $"Negotiate {variance}% adjustment.";
                // A plain success has a chance of a Persuasion increase when utility.d3() returns
                // 3; critical successes do not get one.
                if (utility.d3() == 3)
                    increaseSkill = true;
            }

            if (testResult.testResult == TestResult.SuccessCritical)
            {
                // A critical success adds a further 5 percent in the same direction. The margin
                // adjustment itself is applied further down when testResult.Success holds.
                deal.AdjustNegotiatedPercent(discountMultiplier * 5);
                
                title = "Critical Success!";
                resultText = $"Inspired, you negotiate {variance}% plus an additional 5%!";
            }

            if (testResult.testResult == TestResult.Fail)
            {
                outcomeResult = "skilldown";
                title = "Fail!";
                variance = 0;
                resultText = $"You fumble over your words.";

                // A failure adds nothing and leaves a negative memory with the NPC, drawn from
                // RandomRange(12, 18) if hard and RandomRange(3, 6) if soft; a critical failure
                // draws from RandomRange(15, 25) either way.
                var memoryValue = _hard ? -(utility.RandomRange(12, 18)) : -(utility.RandomRange(3, 6));
                _npc.Interact(MemoryType.Negotiate, "Negotiate Failure", Game.Instance.player, memoryValue);
            }
            
            if (testResult.testResult == TestResult.FailCritical)
            {
                outcomeResult = "skilldown";
                title = "Critical Fail!";
                variance = 0;
                resultText = $"In your eagerness you insult the merchant.";

                var memoryValue = -(utility.RandomRange(15, 25));
                _npc.Interact(MemoryType.Negotiate, "Negotiate Failure", Game.Instance.player, memoryValue);
            }

            if (increaseSkill)
            {
                resultText += $"\n{Stat.Persuasion} Skill +1";
                Game.Instance.player.AdjustStat(Stat.Persuasion, 1);
            }
                
            //sometimes skill increased so this is put at the bottom
            var response = "";
            // Applied after the skill-up text is built, so the adjustment uses the final variance,
            // which the failure branches have set to 0.
            if(testResult.Success)
            {
                deal.AdjustNegotiatedPercent(discountMultiplier*variance);
                response =  $"You make a good point.";
            }
            else
            {
                response =  $"How dare you!";
            }
            
            
            EventCardManager.QueueEventCard(new EventCardData(title, outcomeResult, resultText,
                                                              EventCardAction.None, null,
                                                              skillCheckResult: true, 
                                                              resultRight: testResult.resultString,
                                                              totalRight: testResult.total.ToString(),
                                                              resultLeft: testResult.resultLabels,
                                                              difficulty: testResult.DisplayDifficulty));

            response += " " + string.Format(offerlines.ChooseOne(), deal.GetTotal());
            response += " " + deal.GetDealOfferText();
            SystemConversation.SetPrimaryConversationText(response);

            // The cart label is refreshed so the gold warning follows the new total.
            SetCartGoldText(deal.GetTotal());
            Player.Log($"Player negotiation resulted in {testResult.testResult}");
        }
        
        /// <summary>
        /// Tooltip text built from the base difficulty constant; the NPC's modifier is not
        /// included.
        /// </summary>
        public string NegotiateSoftDescription()
        {
            return $"{Stat.Persuasion.ToSpacedString().Skill(true)} Difficulty {DifficultyCheckSoft}: A simple ask for a small price adjustment.\nIf it fails, causes only minor irritation.\n" +
                   "A higher Persuasian skill allows for more negoiation attempts, increases success rate, and higher price adjustments.".Flavor();
        }

        public string NegotiateHardDescription()
        {
            return $"{Stat.Persuasion.ToSpacedString().Skill(true)} Difficulty {DifficultyCheckHard}: A more assertive ask for a large price adjustment.\nIf it fails, can be taken as an insult.\n" +
                   "A higher Persuasian skill allows for more negoiation attempts, increases success rate, and higher price adjustments.".Flavor();
        }
        #endregion

        #region Dialog

        /// <summary>
        /// When selling is false the line comes from sellClosers, otherwise from buyClosers.
        /// </summary>
        public static string GetCloser(bool selling)
        {
            if (!selling)
            {
                return utility.ChooseOne(sellClosers);
            }

            return utility.ChooseOne(buyClosers);

        }
        #endregion

        #region Filters

        private void AddFilterButton(NPCMenuFilter filter)
        {
        }

        /// <summary>
        /// Stores the filter, rebuilds the rows, and then tells listeners which button in the
        /// Category grouping is now selected; SetMarketFilter follows the same order for the Market
        /// grouping.
        /// </summary>
        private void SetCategoryFilter(NPCMenuFilter filter)
        {
            categoryFilter = filter;
            DisplayMenu();
            filterSelected.Invoke(filter, NPCMenuFilterButton.Grouping.Category);
        }

        private void SetMarketFilter(NPCMenuFilter filter)
        {
            marketFilter = filter;
            DisplayMenu();
            filterSelected.Invoke(filter, NPCMenuFilterButton.Grouping.Market);
        }

        /// <summary>
        /// Filters a copy, so optionData keeps every entry for later filter changes.
        /// </summary>
        private List<NPCMenuItemData> ApplyFilters(List<NPCMenuItemData> options)
        {
            var filteredOptions = new List<NPCMenuItemData>(options);

            if (categoryFilter != NPCMenuFilter.All)
            {
                // A category filter drops every entry whose filter differs, headers included.
                filteredOptions.RemoveAll(option => option.filter != categoryFilter);
            }

            // The market filters test only options; a header fails the as-cast and stays. With a
            // base price of 10, an adjusted 12 survives Above and is dropped by Below, and an
            // adjusted 10 is dropped by both.
            if (marketFilter == NPCMenuFilter.AboveMarket)
            {
                filteredOptions.RemoveAll(option =>
                {
                    var menuOptionData = option as NPCMenuOptionData;
                    return menuOptionData != null && menuOptionData.adjustedPrice <= menuOptionData.basePrice;
                });
            }

            if (marketFilter == NPCMenuFilter.BelowMarket)
            {
                filteredOptions.RemoveAll(option =>
                {
                    var menuOptionData = option as NPCMenuOptionData;
                    return menuOptionData != null && menuOptionData.adjustedPrice >= menuOptionData.basePrice;
                });
            }

            return filteredOptions;
        }

        /// <summary>
        /// Joins the base path with the icon name for the filter; see filterIcons for which filters
        /// have entries.
        /// </summary>
        private Sprite GetFilterSprite(NPCMenuFilter filter)
        {
            return SpriteCache.GetImage(baseFilterPath + filterIcons[filter]);
        }

        #endregion

        #region MouseDetection

        /// <summary>
        /// Waits until the end of the frame before setting both scrollbar handles to a fixed size.
        /// </summary>
        private IEnumerator SizeScrollbarsAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            tradeScrollbar.size = 0.05f;
            cartScrollbar.size = 0.05f;
        }

        #endregion
    }
}
