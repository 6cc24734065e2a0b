/*
 * Defines the town armorer, a visitable workshop that needs metal, produces armor and stocks its
 * shop according to its armorer job's skill. When built it gains a JobArmorer. GenerateInventory
 * reads that job's skill level and tier to choose armor. BuildBaseList and BuildSellList turn shop
 * stock and the player's armor into trade rows whose actions call Buy or Sell on the item each row
 * was built from. CreateDataRow and the nested BuildingDataRow save and restore the building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class Armorer : Building
	{
		/// <summary>
		/// Sets the fixed building settings. Extract in BuildingDataRow relies on this constructor
		/// to restore these defaults before it applies the saved location data.
		/// </summary>
		public Armorer()
		{
			buildingCategory = BuildingCategory.Workshop;
			buildingType = BuildingType.Armorer;
			name = "Armorer";
			menuPrompt = "Armorer";
			helpText = "Buy defense equipment.";
			flavorText = "";
			canVisit = true;
			baseBackground = "Textures/scene/Armorer";
			minimumTownSize = TownSize.SmallTown;
			minimumEconomy = EconomyState.Average;
			onlyOnePerTown = true;

			buildingAudioData.audioID = "AMB_Town_Armorer_Med";

			needs.Add(ItemTag.Metal);
			produces.Add(ItemTag.Armor);
			OwnerJobType = JobType.Armorer;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			AddJob(new JobArmorer());
		}

		/// <summary>
		/// Output comes from the job alone; the random source is not used here.
		/// </summary>
		public override List<Item> ProduceItems(System.Random random)
		{
			return ProduceFromJob();
		}

		/// <summary>
		/// Tiers are cumulative: each threshold adds its armor on top of the lower tiers. Tier 1
		/// adds 2 pieces, tier 2 brings the total to 4, tier 3 to 7, tier 4 to 11, and tier 5 or
		/// higher to 12. A tier below 1 adds an empty list.
		/// </summary>
		public override void GenerateInventory(System.Random random, Inventory inventory)
		{			
			List<Item> chosenArmors = new List<Item>();

			var job = jobs.FirstOrDefault(job => job is JobArmorer) as JobArmorer;
			// Without an armorer job the inventory is left unchanged.
			if (job == null)
			{
				return;
			}

			int level = job.GetSkillLevel();
			int skillTier = job.GetCurrentSkillTierLevel();

			if (skillTier >= 1)
			{
				chosenArmors.Add(Armor.CreateBasicArmorRandom(random, Material.Leather, Slot.Body));
				chosenArmors.Add(Armor.CreateArmor(random, Material.Leather, Slot.Feet, level));
			}
			if (skillTier >= 2)
			{
				chosenArmors.Add(Armor.CreateArmor(random, Material.Cloth, Slot.Body, level));
				chosenArmors.Add(Armor.CreateArmor(random, Material.Plate, Slot.Body, level));
			}
			if (skillTier >= 3)
			{
				chosenArmors.Add(Armor.CreateArmor(random, Material.Cloth, Slot.Feet, level));
				chosenArmors.Add(Armor.CreateArmor(random, Material.Plate, Slot.Feet, level));
				chosenArmors.Add(Armor.CreateMasterworkArmorRandom(random, level));
			}
			if (skillTier >= 4)
			{
				chosenArmors.Add(Armor.CreateArmor(random, Material.Leather, Slot.Head, level));
				chosenArmors.Add(Armor.CreateArmor(random, Material.Cloth, Slot.Head, level));
				chosenArmors.Add(Armor.CreateArmor(random, Material.Plate, Slot.Head, level));
				chosenArmors.Add(Armor.CreateMasterworkArmorRandom(random, level));
			}
			if (skillTier >= 5)
			{
				chosenArmors.Add(Armor.CreateMasterworkArmorRandom(random, job.GetSkillLevel()));
			}

			inventory.Add(chosenArmors);
		}

		protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
		{
			FillPositions();
		}

		protected override void BuildBaseList()
		{	
			var headerData = new NPCMenuHeaderData();
			headerData.headerText = "Armor";
			headerData.filter = NPCMenuFilter.Armor;
			HUDController.Instance.AddTradeHeaderToMenu(headerData);

			var allArmors = inventory.GetItemAggregatesOfType(typeof(Armor));

			// show uncommons before commons
			foreach (var aggregate in allArmors.Where(aggregate => (aggregate.item as Armor).HasQuality))
			{
				GenerateArmorBuyItem(aggregate);
			}
			foreach (var aggregate in allArmors.Where(aggregate => !(aggregate.item as Armor).HasQuality))
			{
				GenerateArmorBuyItem(aggregate);
			}
		}

		protected override void BuildSellList()
		{
			foreach (var aggregate in GetSellableItemAggregatesFromPlayerInventory<Armor>())
			{
				GenerateArmorSellItem(aggregate);
			}
		}

		/// <summary>
		/// The gold value is written into the item's own cost, and PriceAdjuster then adjusts it,
		/// so the shop item itself is changed. The row's action buys that same object.
		/// </summary>
		private void GenerateArmorBuyItem(ItemAggregate aggregate)
		{
			ItemOrService offered = (ItemOrService)aggregate.item;
			offered.cost = aggregate.item.GetGoldValue();
			PriceAdjuster.CalculateBuyPrice(offered, this);

			NPCMenuItemOrService menuItem = new NPCMenuItemOrService(offered);
			menuItem.icon = aggregate.item.GetIcon();
			menuItem.name = aggregate.item.GetName();
			menuItem.description = aggregate.item.GetMenuDescription();
			menuItem.hoverToolTip = aggregate.item.GetDescription();
			menuItem.quantity = aggregate.quantity;
			menuItem.filter = NPCMenuFilter.Armor;
			menuItem.action = (serviceTemplate) =>
			{
				Buy(offered);
			};

			HUDController.Instance.AddTradeItemToMenu(menuItem);
		}

		private void GenerateArmorSellItem(ItemAggregate aggregate)
		{
			ItemOrService offered = (ItemOrService)aggregate.item;
			offered.cost = aggregate.item.GetGoldValue();
			PriceAdjuster.CalculateSellPrice(offered, this);

			NPCMenuItemOrService menuItem = new NPCMenuItemOrService(offered);
			menuItem.icon = aggregate.item.GetIcon();
			menuItem.name = aggregate.item.GetName();
			menuItem.description = aggregate.item.GetMenuDescription();
			menuItem.hoverToolTip = aggregate.item.GetDescription();
			menuItem.quantity = aggregate.quantity;
			menuItem.filter = NPCMenuFilter.Armor;
			// The purchase-limit check runs once, when the row is built. The row's action stays
			// either a refusal line or a sale until the menu is rebuilt.
			ItemTag commodityTag = town.GetCommodityTag(aggregate.item.GetItemTags());
			if (town.IsAtPurchaseLimit(commodityTag))
			{
				menuItem.action = (serviceTemplate) =>
				{
					SystemConversation.SetPrimaryConversationText("I have enough of those this month.");
				};
			}
			else
			{
				menuItem.action = (serviceTemplate) =>
				{
					Sell(offered);
				};
			}
			

			HUDController.Instance.AddTradeItemToMenu(menuItem);
		}

		/// <summary>
		/// The first list holds 20 copies of the Lastname placeholder and 19 other words. The
		/// second holds 5 copies of Armorer plus Defense and Armory. After one word is picked from
		/// each, the placeholder is replaced by the owner's last name, so "Lastname Armory" becomes
		/// the owner's surname followed by Armory.
		/// </summary>
		public override string GenerateName(System.Random random)
		{
			List<string> firstName = new List<string>();
			List<string> lastName = new List<string>();
			firstName.AddMany("Lastname", 20);
			firstName.Add("Queens");
			firstName.Add("Kings");
			firstName.Add("Devils");
			firstName.Add("Knights");
			firstName.Add("Champions");
			firstName.Add("Heroes");
			firstName.Add("Hells");
			firstName.Add("Heavens");
			firstName.Add("Fey");
			firstName.Add("Silver");
			firstName.Add("Golden");
			firstName.Add("Royal");
			firstName.Add("Brazen");
			firstName.Add("Specialty");
			firstName.Add("Fine");
			firstName.Add("Sturdy");
			firstName.Add("Quality");
			firstName.Add("Field");
			firstName.Add("Fair");
			lastName.AddMany("Armorer", 5);
			lastName.Add("Defense");
			lastName.Add("Armory");
			return string.Format("{0} {1}", random.ChooseOne(firstName), random.ChooseOne(lastName)).Replace("Lastname", Owner.LastName);
		}

		/// <summary>
		/// An object already in visitedObjects returns its stored id, so a building reached more
		/// than once in a save gets one row. Otherwise a new row is registered with SaveRow and
		/// then filled from this building.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			BuildingDataRow row = new BuildingDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseLocationRow(this);
			return row.id;
		}

		/// <summary>
		/// Each new row takes a fresh id and stores its own type name as rowType. Extract builds a
		/// default Armorer and copies the saved location data onto it.
		/// </summary>
		public class BuildingDataRow : Building.AbstractBuildingDataRow
		{
			public BuildingDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(BuildingDataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var building = new Armorer();
				SetBaseLocation(building);
				return building;
			}
		}
	}
}
