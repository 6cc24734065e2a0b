/*
 * Runs the town's single market, a service building whose stock the town's merchant sources and
 * whose trade screen lists goods under filter headers. BuildBaseList and RefreshSellItems walk an
 * inventory tag by tag and pass each item aggregate to GenerateTradeItem. GenerateTradeItem prices
 * the item, caps the amount by stock and by the town's purchase allowance, and attaches a click
 * action. Those actions go through AddItemToCart, which checks with WillFitInAllInventory before a
 * purchase enters the cart. Creatures in animalInventory are saved as child rows by CreateDataRow
 * and relinked by FillReference after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using Archmage.Creatures;
using Archmage.Services;

namespace Archmage
{
	public class Marketplace : Building
	{
		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public List<ulong> animalInventoryIDs = new List<ulong>();

			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(Marketplace.BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Marketplace marketplace = new Marketplace();
				base.SetBaseLocation(marketplace);
				return marketplace;
			}
		}

		private List<Creature> animalInventory = new List<Creature>();

		/// <summary>
		/// Greeting lines; AddItemToCart picks one at random when the trade window has no deal yet.
		/// </summary>
		private static List<string> openers = new List<string>();

		[Design]
		public static int MultipleTradeAmount = 25;

		public Merchant Merchant
		{
			get
			{
				return town.Get<Merchant>(Facts.merchant);
			}
		}

		static Marketplace()
		{
			Marketplace.openers.Add("Ah, today is a good day to trade, wouldn't you agree?!");
			Marketplace.openers.Add("Let me be clear: I don't like you and I never will.");
			Marketplace.openers.Add("Yes! Yes of course!  Now to the matter at hand.");
			Marketplace.openers.Add("Great one, what can I do for you?");
			Marketplace.openers.Add("I'm very busy.  What did you want?");
			Marketplace.openers.Add("I hope I'm not wasting my time here.");
		}

		/// <summary>
		/// Sets up a one-per-town service building that takes no building slot, with Merchant as
		/// owner job type so that OnBuilt can give ownership to the town merchant's character.
		/// </summary>
		public Marketplace()
		{
			this.buildingCategory = BuildingCategory.Service;
			this.buildingType = BuildingType.Marketplace;
			this.name = "Market";
			this.onlyOnePerTown = true;
			this.menuPrompt = "Market";
			this.helpText = "Buy and sell trade goods from the official trade merchant.";
			this.flavorText = "Don't step on the livelihood of other vendors, or they may step on you.\n-Mercadian saying";
			this.canVisit = true;
			this.baseBackground = "Textures/scene/Marketplace";
			this.isOutside = true;
			this.minimumTownSize = TownSize.Village;
			this.minimumEconomy = EconomyState.Destitute;
			this.ignoreMinimumRequirements = true;
			this.consumesBuildingSlot = false;
			this.showMarketFilters = true;
			this.buildingAudioData.audioID = "AMB_Town_Market_Med";
			this.OwnerJobType = JobType.Merchant;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			this.AddJob(new JobTrader());
			// Merchant is looked up from the town under Facts.merchant, so the town must already
			// hold that fact when the building is finished.
			this.AssignOwner(this.Merchant.Character);
		}

		public override void GenerateInventory(Random random, Inventory inventory)
		{
			List<Item> items = this.Merchant.SourceLocalBusinesses(random);
			inventory.Add(items, false);
		}

		public override void ChildSetupScreen()
		{
			Game.Instance.CheckTutorial(Tutorial.Marketplace, false);
		}

		protected override void BuildBaseList()
		{
			List<Item> itemsListed = new List<Item>();
			// Equipment is dropped from the tag list, so equipment items are grouped only under
			// their other tags.
			List<ItemTag> allItemTags = this.inventory.GetAllItemTags(false);
			if (allItemTags.Contains(ItemTag.Equipment))
			{
				allItemTags.Remove(ItemTag.Equipment);
			}
			// Groups the remaining tags by menu filter; every tag needs an entry in
			// WindowTrade.CategoryToFilter, or the dictionary indexer throws.
			Dictionary<NPCMenuFilter, List<ItemTag>> tagsByFilter = (from tag in allItemTags
				group tag by WindowTrade.CategoryToFilter[tag]).ToDictionary((IGrouping<NPCMenuFilter, ItemTag> group) => group.Key, (IGrouping<NPCMenuFilter, ItemTag> group) => group.ToList<ItemTag>());
			using (List<NPCMenuFilter>.Enumerator enumerator = tagsByFilter.Keys.ToList<NPCMenuFilter>().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					NPCMenuFilter filter = enumerator.Current;
					NPCMenuHeaderData headerData = new NPCMenuHeaderData();
					headerData.headerText = filter.ToSpacedString(' ');
					headerData.filter = filter;
					HUDController.Instance.AddTradeHeaderToMenu(headerData);
					// itemsListed is shared across all filters and tags, so an item carrying
					// several tags appears once, under the first tag that reaches it.
					foreach (ItemTag filterTag in tagsByFilter[filter])
					{
						List<ItemAggregate> itemAggregatesWithTag = this.inventory.GetItemAggregatesWithTag(filterTag, false);
						using (List<ItemAggregate>.Enumerator aggregateEnumerator = itemAggregatesWithTag.GetEnumerator())
						{
							while (aggregateEnumerator.MoveNext())
							{
								ItemAggregate aggregate = aggregateEnumerator.Current;
								this.GenerateTradeItem(aggregate, filterTag, itemsListed);
							}
						}
					}
				}
			}
			// Creates a deal here if none exists; AddItemToCart and WillFitInAllInventory both
			// read tradeWindow.deal.
			if (this.tradeWindow.deal == null)
			{
				this.tradeWindow.deal = new TradeDeal();
			}
		}

		protected override void BuildSellList()
		{
			this.RefreshSellItems();
		}

		public void RefreshSellItems()
		{
			// Rebuilds the menu from the player's current inventory, so calling it again refreshes
			// the quantities after cart changes.
			this.tradeWindow.ClearMenu();
			List<Item> itemsListed = new List<Item>();
			using (List<ItemTag>.Enumerator enumerator = Game.Instance.player.inventory.GetAllItemTags(false).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ItemTag tag = enumerator.Current;
					using (List<ItemAggregate>.Enumerator aggregateEnumerator = Game.Instance.player.inventory.GetItemAggregatesWithTag(tag, false).GetEnumerator())
					{
						while (aggregateEnumerator.MoveNext())
						{
							ItemAggregate aggregate = aggregateEnumerator.Current;
							Equipment equipment = aggregate.item as Equipment;
							// Skips items the player currently has equipped; unequipped equipment
							// and all other items are offered.
							if (equipment == null || !Game.Instance.player.EquipmentManager.IsEquipped(equipment))
							{
								this.GenerateTradeItem(aggregate, tag, itemsListed);
							}
						}
					}
				}
			}
			this.tradeWindow.DisplayMenu();
		}

		/// <summary>
		/// Builds one menu row per item object and records it in itemsListed, so later tags skip an
		/// item that is already listed.
		/// </summary>
		private void GenerateTradeItem(ItemAggregate aggregate, ItemTag category, List<Item> itemsListed)
		{
			Item item = aggregate.item;
			if (!itemsListed.Contains(item))
			{
				NPCMenuOptionData data = new NPCMenuOptionData();
				data.id = aggregate.item.id;
				data.icon = item.GetIcon();
				data.name = item.GetName();
				data.description = item.GetMenuDescription();
				data.quantity = new int?(aggregate.quantity);
				data.basePrice = item.GetGoldValue();
				data.filter = WindowTrade.CategoryToFilter[category];
				// sellToNPC chooses the pricing direction: the player selling to the market, or
				// buying from it.
				if (this.sellToNPC)
				{
					PriceAdjuster.CalculateSellPrice(data, aggregate.item, new IHasPricePerks[]
					{
						this
					});
				}
				else
				{
					PriceAdjuster.CalculateBuyPrice(data, aggregate.item, new IHasPricePerks[]
					{
						this
					});
				}
				int cartQuantity = this.tradeWindow.GetCartQuantity(data);
				// Both limits subtract what is already in the cart. Example: stock 10, cart 2 and
				// town allowance 5 give available 8, purchasable 3 and tradable 3, which takes the
				// one-unit path below.
				int availableQuantity = aggregate.quantity - cartQuantity;
				ItemTag commodityTag = this.town.GetCommodityTag(aggregate.item.GetItemTags());
				int purchasableAmount = this.town.GetAmountPurchasable(commodityTag) - cartQuantity;
				int amountTradable = Math.Min(availableQuantity, purchasableAmount);
				// Selling is refused once the town's allowance for this commodity is used up; when
				// buying, the allowance only caps amountTradable.
				if (this.sellToNPC && purchasableAmount <= 0)
				{
					data.action = delegate(Service serviceTemplate)
					{
						SystemConversation.SetPrimaryConversationText("I have enough of those this month.", true);
					};
				}
				else if (amountTradable > 3)
				{
					data.action = delegate(Service serviceTemplate)
					{
						Messenger<string, float, Action<float>>.Broadcast(Events.StartSliderTransfer, "Amount of " + item.GetName(), (float)amountTradable, delegate(float ValueChange)
						{
							this.AddItemToCart(data, (int)ValueChange, delegate
							{
								this.ShowGenericSellableMenu().Wait();
							});
							this.ShowGenericSellableMenu().Wait();
						});
					};
				}
				else
				{
					data.action = delegate(Service serviceTemplate)
					{
						this.AddItemToCart(data, 1, delegate
						{
							this.ShowGenericSellableMenu().Wait();
						});
					};
				}
				this.tradeWindow.AddItemToList(data);
				itemsListed.Add(aggregate.item);
			}
		}

		private void AddItemToCart(NPCMenuOptionData data, int quantity, Action cartItemClicked)
		{
			if (this.tradeWindow.IsLocked())
			{
				return;
			}
			// Only purchases are checked for space; selling needs no room in the player's
			// inventory.
			if (!this.sellToNPC && !this.WillFitInAllInventory(data.id, quantity))
			{
				SystemConversation.SetPrimaryConversationText("It looks like you don't have enough room to carry that.", true);
				return;
			}
			if (this.tradeWindow.deal == null)
			{
				SystemConversation.SetPrimaryConversationText(Marketplace.openers.ChooseOne<string>(), true);
			}
			this.tradeWindow.AddItemToCart(data, quantity, cartItemClicked);
			this.ShowStartMenu(null);
		}

		/// <summary>
		/// Simulates the whole cart plus the new request against the player's free slots. For each
		/// id, units first fill partial stacks. The rest need new slots: one per unit for unique
		/// items, otherwise ceil(remaining / maxSlotDepth). Example: 25 units left with
		/// maxSlotDepth 10 need 3 slots. It returns false once slots run short.
		/// </summary>
		private bool WillFitInAllInventory(string id, int quantity)
		{
			Inventory inventory = Game.Instance.player.inventory;
			int emptySlots = inventory.GetEmptySlots(false).Count<InventorySlot>();
			// Copies the cart amounts so that the trial addition does not change the deal itself.
			Dictionary<string, int> dictionary = (this.tradeWindow.deal != null) ? new Dictionary<string, int>(this.tradeWindow.deal.itemAmountsInCart) : new Dictionary<string, int>();
			if (dictionary.ContainsKey(id))
			{
				dictionary[id] += quantity;
			}
			else
			{
				dictionary[id] = quantity;
			}
			using (List<string>.Enumerator enumerator = dictionary.Keys.ToList<string>().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string key = enumerator.Current;
					int remaining = dictionary[key];
					if (remaining != 0)
					{
						Item itemWithId = this.inventory.GetItemWithId(key, false);
						remaining -= inventory.GetPartialStackCapacity(itemWithId, false);
						if (remaining > 0)
						{
							if (emptySlots <= 0)
							{
								return false;
							}
							int slotsNeeded = (!itemWithId.unique) ? ((int)Math.Ceiling((float)remaining / inventory.maxSlotDepth)) : remaining;
							if (emptySlots - slotsNeeded < 0)
							{
								return false;
							}
							emptySlots -= slotsNeeded;
						}
					}
				}
			}
			return true;
		}

		public override void Damage()
		{
			this.damaged = true;
			this.nextOpenDate = Game.Instance.Now;
			int closedDays = utility.RandomRange(15, 45);
			this.nextOpenDate.AddDays(closedDays);
		}

		/// <summary>
		/// Destroying a market does not remove it; it only goes through Damage.
		/// </summary>
		public override void Destroy()
		{
			this.Damage();
		}

		/// <summary>
		/// Returns the existing id for an object already in visitedObjects, so an object reached by
		/// several references gets a single row; otherwise each creature writes its own row and its
		/// id is stored.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			Marketplace.BuildingDataRow buildingDataRow = new Marketplace.BuildingDataRow();
			GameSaveSystem.SaveRow(buildingDataRow, this);
			buildingDataRow.SetBaseLocationRow(this);
			foreach (ISaveable current in this.animalInventory)
			{
				buildingDataRow.animalInventoryIDs.Add(current.CreateDataRow());
			}
			return buildingDataRow.id;
		}

		public override void FillReference(BaseDataRow row)
		{
			base.FillReference(row);
			Marketplace.BuildingDataRow buildingDataRow = row as Marketplace.BuildingDataRow;
			// Each saved id is resolved back to a Creature and appended to animalInventory in
			// saved order.
			using (List<ulong>.Enumerator enumerator = buildingDataRow.animalInventoryIDs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ulong current = enumerator.Current;
					this.animalInventory.Add(GameSaveSystem.GetById(current) as Creature);
				}
			}
		}
	}
}
