/*
 * Defines the weaponsmith building. The constructor sets its town requirements, its need for metal
 * and its weapon output, and OnBuilt adds the JobWeaponsmith that GenerateInventory reads. The
 * stock depends on that job's current skill tier, with more basic weapon types and more masterwork
 * weapons at higher tiers. The buy and sell lists turn shop inventory or player items into priced
 * menu entries through PriceAdjuster, and GenerateName builds a shop name from weighted word
 * lists. Saving stores only base location data, and loading rebuilds a fresh Weaponsmith around
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Services;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Weaponsmith : Building
	{
		public Weaponsmith()
		{
			buildingCategory = BuildingCategory.Workshop;
			buildingType = BuildingType.Weaponsmith;
			name = "Weaponsmith";
			menuPrompt = "Weaponsmith";
			helpText = "Buy weapons.";
			flavorText = "A fine assortment of blades, bows, and bludgeoning devices.  Training not included.";
			canVisit = true;
			baseBackground = "Textures/scene/Weaponsmith";
			// Limits placement to at least a SmallTown with an Average economy, and to one per
			// town.
			minimumTownSize = TownSize.SmallTown;
			minimumEconomy = EconomyState.Average;
			onlyOnePerTown = true;

			buildingAudioData.audioID = "AMB_Town_Weaponsmith_Med";

			needs.Add(ItemTag.Metal);

			produces.Add(ItemTag.Weapon);

			OwnerJobType = JobType.Weaponsmith;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			// base.OnBuilt runs first; GenerateInventory looks for this job and adds no stock
			// without it.
			AddJob(new JobWeaponsmith());
		}

		public override List<Item> ProduceItems(Random random)
		{
			// Delegates to ProduceFromJob; the random argument is not used.
			return ProduceFromJob();
		}

		public override void GenerateInventory(Random random, Inventory inventory)
		{
			List<Item> items = new List<Item>();
			// Returns with the inventory untouched when no weaponsmith job exists, such as before
			// OnBuilt has run.
			JobWeaponsmith job = jobs.FirstOrDefault(job => job is JobWeaponsmith) as JobWeaponsmith;
			if (job == null)
				return;

			int tier = job.GetCurrentSkillTierLevel();
			// Each tier extends the one before it: tier 1 has 3 basic weapons, tier 2 has 5, tier
			// 3 has 6 plus one masterwork, tier 4 has 8 plus two, and tier 5 has 9 plus three. Any
			// other tier leaves the list empty, so nothing is stocked.
			switch (tier)
			{
				case 1:
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword1H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Mace));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Bow));
					break;
				case 2:
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword1H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Mace));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Bow));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Staff));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Dagger));
					break;
				case 3:
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword1H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Mace));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Bow));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Staff));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Dagger));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword2H));
					// Masterwork weapons take the shared random source and the job's skill level.
					items.Add(Weapon.CreateMasterworkWeaponRandom(random, job.GetSkillLevel()));
					break;
				case 4:
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword1H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Mace));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Bow));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Staff));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Dagger));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword2H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Polearm));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Axe));
					items.Add(Weapon.CreateMasterworkWeaponRandom(random, job.GetSkillLevel()));
					items.Add(Weapon.CreateMasterworkWeaponRandom(random, job.GetSkillLevel()));
					break;
				case 5:
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword1H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Sword2H));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Polearm));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Axe));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Mace));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Bow));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Staff));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Dagger));
					items.Add(Weapon.CreateBasicWeapon(WeaponType.Crossbow));
					items.Add(Weapon.CreateMasterworkWeaponRandom(random, job.GetSkillLevel()));
					items.Add(Weapon.CreateMasterworkWeaponRandom(random, job.GetSkillLevel()));
					items.Add(Weapon.CreateMasterworkWeaponRandom(random, job.GetSkillLevel()));
					break;
			}
			// Adds the whole list at once; at tier 3 that is 7 items.
			inventory.Add(items);
		}

		protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
		{
			// Fill Positions.
			FillPositions();
		}

		protected override void BuildBaseList()
		{
			NPCMenuHeaderData weaponHeader = new NPCMenuHeaderData();
			weaponHeader.headerText = "Weapons";
			weaponHeader.filter = NPCMenuFilter.Weapon;
			// The header is added before any item, so the weapon entries appear below it.
			HUDController.Instance.AddTradeHeaderToMenu(weaponHeader);

			List<ItemAggregate> aggregates = inventory.GetItemAggregatesOfType(typeof(Weapon));
			// Two passes list weapons with quality first and the rest after, and the menu keeps
			// that order.
			foreach (ItemAggregate aggregate in aggregates.Where(aggregate => ((Weapon)aggregate.item).HasQuality))
			{
				GenerateWeaponBuyItem(aggregate);
			}
			foreach (ItemAggregate aggregate in aggregates.Where(aggregate => !((Weapon)aggregate.item).HasQuality))
			{
				GenerateWeaponBuyItem(aggregate);
			}
		}

		protected override void BuildSellList()
		{
			var aggregates = Building.GetSellableItemAggregatesFromPlayerInventory<Weapon>();
			foreach (ItemAggregate aggregate in aggregates)
			{
				GenerateWeaponSellItem(aggregate);
			}
		}

		private void GenerateWeaponBuyItem(ItemAggregate aggregate)
		{
			ItemOrService service = (ItemOrService)aggregate.item;
			// Starts from the item's gold value, then hands the service to PriceAdjuster with this
			// building as the price-perk source.
			service.cost = aggregate.item.GetGoldValue();
			PriceAdjuster.CalculateBuyPrice(service, new IHasPricePerks[] { this });

			NPCMenuItemOrService menuItem = new NPCMenuItemOrService(service);
			menuItem.icon = aggregate.item.GetIcon();
			menuItem.name = aggregate.item.GetName();
			menuItem.description = aggregate.item.GetMenuDescription();
			menuItem.hoverToolTip = aggregate.item.GetDescription();
			menuItem.quantity = aggregate.quantity;
			menuItem.filter = NPCMenuFilter.Weapon;
			// The lambda captures service, so clicking the entry buys that item; the
			// serviceTemplate argument is ignored.
			menuItem.action = serviceTemplate =>
			{
				Buy(service);
			};
			HUDController.Instance.AddTradeItemToMenu(menuItem);
		}

		private void GenerateWeaponSellItem(ItemAggregate aggregate)
		{
			ItemOrService service = (ItemOrService)aggregate.item;
			service.cost = aggregate.item.GetGoldValue();
			PriceAdjuster.CalculateSellPrice(service, new IHasPricePerks[] { this });

			NPCMenuItemOrService menuItem = new NPCMenuItemOrService(service);
			menuItem.icon = aggregate.item.GetIcon();
			menuItem.name = aggregate.item.GetName();
			menuItem.description = aggregate.item.GetMenuDescription();
			menuItem.hoverToolTip = aggregate.item.GetDescription();
			menuItem.quantity = aggregate.quantity;
			menuItem.filter = NPCMenuFilter.Weapon;
			// Looks up the commodity tag for the item's tags; when the town is at its purchase
			// limit, the entry still appears but only shows a refusal line.
			ItemTag commodityTag = town.GetCommodityTag(aggregate.item.GetItemTags());
			if (town.IsAtPurchaseLimit(commodityTag))
			{
				menuItem.action = serviceTemplate =>
				{
					SystemConversation.SetPrimaryConversationText("I have enough of those this month.");
				};
			}
			else
			{
				menuItem.action = serviceTemplate =>
				{
					Sell(service);
				};
			}
			HUDController.Instance.AddTradeItemToMenu(menuItem);
		}

		public override string GenerateName(Random random)
		{
			List<string> templateString = new List<string>();
			List<string> itemTypes = new List<string>();

			// 20 copies of Lastname among 39 entries make a surname-based name slightly more
			// likely than not.
			templateString.AddMany("Lastname", 20);
			templateString.Add("Queens");
			templateString.Add("Kings");
			templateString.Add("Devils");
			templateString.Add("Knights");
			templateString.Add("Champions");
			templateString.Add("Heroes");
			templateString.Add("Hells");
			templateString.Add("Heavens");
			templateString.Add("Fey");
			templateString.Add("Silver");
			templateString.Add("Golden");
			templateString.Add("Royal");
			templateString.Add("Brazen");
			templateString.Add("Specialty");
			templateString.Add("Fine");
			templateString.Add("Sturdy");
			templateString.Add("Quality");
			templateString.Add("Field");
			templateString.Add("Fair");

			// Weapons appears 5 times among 11 entries, so it is the most common second word.
			itemTypes.AddMany("Weapons", 5);
			itemTypes.Add("Arms");
			itemTypes.Add("Armaments");
			itemTypes.Add("Arsenal");
			itemTypes.Add("Blades");
			itemTypes.Add("Knives");
			itemTypes.Add("Armory");

			// Replace runs on the whole formatted string, so "Lastname Blades" becomes the owner's
			// last name followed by Blades.
			return string.Format("{0} {1}", random.ChooseOne(templateString), random.ChooseOne(itemTypes)).Replace("Lastname", Owner.LastName);
		}

		public override ulong CreateDataRow()
		{
			// An already saved building returns its existing id instead of writing a second row.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			BuildingDataRow row = new BuildingDataRow();
			GameSaveSystem.SaveRow(row, this);

			// Add LocationRow values.
			row.SetBaseLocationRow(this);

			return row.id;
		}

		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// The constructor restores every fixed setting; only location values come from the
				// saved row.
				Weaponsmith building = new Weaponsmith();

				// Set Location values.
				SetBaseLocation(building);

				return building;
			}
		}
	}
}
