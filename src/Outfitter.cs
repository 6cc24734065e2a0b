/*
 * Runs a one-per-town outfitter shop. BuildBaseList lists the shop's own stock under filter
 * headers with Buy as the click action. BuildSellList offers only player items the outfitter deals
 * in, with Sell as the action. Both feed GenerateTradeItem, which prices the item and builds its
 * menu row; when the player sells a commodity the town is at its purchase limit for, the row gives
 * a refusal line instead. The hasAdventure flag is saved in the row and copied back directly in
 * Extract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using Archmage.Services;

namespace Archmage
{
	public class Outfitter : Building
	{
		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public bool hasAdventure;

			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(Outfitter.BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Outfitter outfitter = new Outfitter();
				base.SetBaseLocation(outfitter);
				outfitter.hasAdventure = this.hasAdventure;
				return outfitter;
			}
		}

		public bool hasAdventure;

		/// <summary>
		/// Ids of the items the outfitter buys from the player, gathered by constructing one
		/// instance of each item type when the class is first used; the single plain string is
		/// matched as an id like the rest.
		/// </summary>
		private static List<string> sellables = new List<string>
		{
			new Torch().id,
			new UnpleasentRations().id,
			new CommonRations().id,
			new OdorlessRations().id,
			new SackOfFineRations().id,
			new ItemCamp().id,
			new Bandage().id,
			new TanglefootBag().id,
			new Pickaxe().id,
			new SturdyPickaxe().id,
			new EngravedPickaxe().id,
			"Hatchet",
			new FluffyTowel().id,
			new Caltrops().id,
			new Crowbar().id,
			new ReinforcedCrowbar().id,
			new Lockpick().id,
			new SturdyLockpick().id,
			new EngravedLockpick().id,
			new ThievesTools().id,
			new SturdyThievesTools().id,
			new EngravedThievesTools().id,
			new TenFootPole().id,
			new Acid().id,
			new Antidote().id,
			new LiquidFire().id,
			new Oil().id,
			new SleepDart().id,
			new Smokesticks().id,
			new DispelGem().id,
			new Sunstone().id,
			new Thunderstone().id,
			new SunrodTorch().id
		};

		/// <summary>
		/// Needs tools, textiles and potions, requires at least a Poor economy, and allows one per
		/// town.
		/// </summary>
		public Outfitter()
		{
			this.buildingCategory = BuildingCategory.Service;
			this.buildingType = BuildingType.Outfitter;
			this.onlyOnePerTown = true;
			this.menuPrompt = "Outfitter";
			this.name = "Adventurer's Outfitter";
			this.helpText = "Buy supplies and information for adventuring.  Torches, trail rations, and rumors.";
			this.flavorText = "Everything an adventurer needs, nothing you don't.";
			this.canVisit = true;
			this.baseBackground = "Textures/scene/Outfitter";
			this.hasAdventure = false;
			this.minimumTownSize = TownSize.Village;
			this.minimumEconomy = EconomyState.Poor;
			this.buildingAudioData.audioID = "AMB_Town_Outfitters_Med";
			this.needs.Add(ItemTag.Tool);
			this.needs.Add(ItemTag.Textile);
			this.needs.Add(ItemTag.Potion);
			this.OwnerJobType = JobType.Outfitter;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			this.AddJob(new JobMerchantOutfitter());
		}

		/// <summary>
		/// Removes the Equipment tag and groups the other tags by menu filter; a shared itemsListed
		/// means an item appears once, under the first tag that reaches it.
		/// </summary>
		protected override void BuildBaseList()
		{
			List<Item> itemsListed = new List<Item>();
			List<ItemTag> allItemTags = this.inventory.GetAllItemTags(false);
			if (allItemTags.Contains(ItemTag.Equipment))
			{
				allItemTags.Remove(ItemTag.Equipment);
			}
			// Every remaining tag needs an entry in WindowTrade.CategoryToFilter, or the
			// dictionary indexer throws.
			Dictionary<NPCMenuFilter, List<ItemTag>> tagsByFilter = (from category in allItemTags
				group category by WindowTrade.CategoryToFilter[category]).ToDictionary((IGrouping<NPCMenuFilter, ItemTag> group) => group.Key, (IGrouping<NPCMenuFilter, ItemTag> group) => group.ToList<ItemTag>());
			using (List<NPCMenuFilter>.Enumerator enumerator = tagsByFilter.Keys.ToList<NPCMenuFilter>().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					NPCMenuFilter filter = enumerator.Current;
					NPCMenuHeaderData headerData = new NPCMenuHeaderData();
					headerData.headerText = filter.ToSpacedString(' ');
					headerData.filter = filter;
					HUDController.Instance.AddTradeHeaderToMenu(headerData);
					foreach (ItemTag filterCategory in tagsByFilter[filter])
					{
						List<ItemAggregate> itemAggregatesWithTag = this.inventory.GetItemAggregatesWithTag(filterCategory, false);
						foreach (ItemAggregate aggregate in itemAggregatesWithTag)
						{
							this.GenerateTradeItem(aggregate, filterCategory, itemsListed, new Action<ItemOrService>(this.Buy));
						}
					}
				}
			}
		}

		protected override void BuildSellList()
		{
			List<Item> itemsListed = new List<Item>();
			// itemsListed is shared across tags, so an item carrying several tags is offered once.
			foreach (ItemTag category in Game.Instance.player.inventory.GetAllItemTags(false))
			{
				// An item qualifies if it is Gear or TrailRations, if its id is in sellables, or
				// if it is a weapon whose template reports the type Greataxe.
				IEnumerable<ItemAggregate> enumerable = from aggregate in Game.Instance.player.inventory.GetItemAggregatesWithTag(category, false)
				where aggregate.item is Gear || aggregate.item is TrailRations || sellables.Exists((string x) => x == aggregate.item.id) || (aggregate.item is Weapon && (aggregate.item as Weapon).weaponTemplate.WeaponType() == "Greataxe")
				select aggregate;
				foreach (ItemAggregate sellable in enumerable)
				{
					this.GenerateTradeItem(sellable, category, itemsListed, new Action<ItemOrService>(this.Sell));
				}
			}
		}

		/// <summary>
		/// Skips items already listed. Cost starts at the item's gold value, and PriceAdjuster then
		/// adjusts it in the direction given by sellToNPC. Each click hands the whole itemOrService
		/// to tradeAction, with no quantity choice.
		/// </summary>
		private void GenerateTradeItem(ItemAggregate aggregate, ItemTag category, List<Item> itemsListed, Action<ItemOrService> tradeAction)
		{
			Item item = aggregate.item;
			if (!itemsListed.Contains(item))
			{
				ItemOrService itemOrService = aggregate.item;
				itemOrService.cost = aggregate.item.GetGoldValue();
				if (this.sellToNPC)
				{
					PriceAdjuster.CalculateSellPrice(itemOrService, new IHasPricePerks[]
					{
						this
					});
				}
				else
				{
					PriceAdjuster.CalculateBuyPrice(itemOrService, new IHasPricePerks[]
					{
						this
					});
				}
				NPCMenuItemOrService menuItem = new NPCMenuItemOrService(itemOrService);
				menuItem.icon = item.GetIcon();
				menuItem.name = item.GetName();
				menuItem.description = item.GetMenuDescription();
				menuItem.quantity = new int?(aggregate.quantity);
				menuItem.filter = WindowTrade.CategoryToFilter[category];
				if (this.sellToNPC)
				{
					ItemTag commodityTag = this.town.GetCommodityTag(aggregate.item.GetItemTags());
					// Only sales check the town's purchase limit; a buy row always calls
					// tradeAction.
					if (this.town.IsAtPurchaseLimit(commodityTag))
					{
						menuItem.action = delegate(Service serviceTemplate)
						{
							SystemConversation.SetPrimaryConversationText("I have enough of those this month.", true);
						};
					}
					else
					{
						menuItem.action = delegate(Service serviceTemplate)
						{
							// A null tradeAction makes the row do nothing when clicked.
							if (tradeAction != null)
							{
								tradeAction(itemOrService);
							}
						};
					}
				}
				else
				{
					menuItem.action = delegate(Service serviceTemplate)
					{
						if (tradeAction != null)
						{
							tradeAction(itemOrService);
						}
					};
				}
				this.tradeWindow.AddItemToList(menuItem);
				itemsListed.Add(aggregate.item);
			}
		}

		/// <summary>
		/// Reuses the id of an object already visited; otherwise it saves the base location plus
		/// hasAdventure.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			Outfitter.BuildingDataRow buildingDataRow = new Outfitter.BuildingDataRow();
			GameSaveSystem.SaveRow(buildingDataRow, this);
			buildingDataRow.SetBaseLocationRow(this);
			buildingDataRow.hasAdventure = this.hasAdventure;
			return buildingDataRow.id;
		}
	}
}
