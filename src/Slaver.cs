/*
 * Defines a service building that trades in prisoners and restraint gear. Production creates
 * GetProductionAmount entries, and each one is either a random pick from the gear list or a newly
 * generated prisoner. GenerateInventory stocks the building with one such batch. The buy menu
 * lists each prisoner on its own and then every other item as an aggregate, while the sell menu
 * offers only prisoners held by the player. Purchases and sales go through the base Buy and Sell,
 * and saving follows the same row pattern as other buildings.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Defiance;
    using Defiance.SaveSystem;

    public class Slaver : Building
    {
        /// <summary>
        /// This is the chance, passed to Roll, that a production slot yields gear instead of a
        /// prisoner. The constructor does not set it.
        /// </summary>
        [Design] public int itemChance;

        public Slaver() : base()
        {
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.Slaver;
            menuPrompt = "Slaver";
            name = "Slave Depot";
            helpText = "Buy, sell, or trade creatures.";
            flavorText = "Why pay wages when you don't have to?";
            canVisit = true;
            baseBackground = "Textures/scene/Slaver";
            minimumTownSize = TownSize.SmallTown;
            minimumEconomy = EconomyState.Poor;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Slaver_Med";
            OwnerJobType = JobType.Slaver;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            AddJob(new JobSlaver());
        }

        #region Production

        public override List<Item> ProduceItems(Random random)
        {
            List<Item> results = new List<Item>();
            int count = GetProductionAmount();
            // Every pass adds exactly one entry. For example, a production amount of 3 gives three
            // rolls and a list of 3 items, and an amount of zero or less gives an empty list.
            for (int i = 0; i < count; i++)
            {
                if (itemChance.Roll(random))
                {
                    // GetPossibleItems builds a new list on each call, so every pick is a new Rope
                    // or Manacle instance.
                    results.Add(utility.ChooseOne(random, GetPossibleItems()));
                }
                else
                {
                    // A failed roll produces a prisoner that wraps a newly generated placeholder
                    // character.
                    results.Add(new Prisoner(random, Character.GeneratePlaceholderNPC(random)));
                }
            }

            return results;
        }
        public override void GenerateInventory(Random random, Inventory inventory)
        {
            List<Item> items = ProduceItems(random);
            inventory.Add(items);
        }
        #endregion

        #region Trade

        protected override void BuildBaseList()
        {
            List<Item> slaves = inventory.GetItemsOfType(typeof(Prisoner));
            // The slaves header is shown only when there are prisoners to list.
            if (slaves != null && slaves.Count > 0)
            {
                NPCMenuHeaderData header = new NPCMenuHeaderData();
                header.headerText = "Slaves";
                header.filter = NPCMenuFilter.Slave;
                HUDController.Instance.AddTradeHeaderToMenu(header);
            }

            foreach (var item in slaves)
            {
                var prisoner = (Prisoner) item;
                GenerateSlaveItem(prisoner);
            }
            // The check compares exact runtime types, so only items whose type is Prisoner itself
            // are left out of the gear section.
            var aggregates = inventory.GetAllItemsAsAggregates().Where(aggregate => aggregate.item.GetType() != typeof(Prisoner));
            var secondHeader = new NPCMenuHeaderData();
            secondHeader.headerText = "Gear";
            secondHeader.filter = NPCMenuFilter.Slave;
            HUDController.Instance.AddTradeHeaderToMenu(secondHeader);

            foreach (var aggregate in aggregates)
            {
                GenerateBuyItem(aggregate);
            }
        }

        void GenerateSlaveItem(Prisoner prisoner)
        {
            // Each prisoner gets its own option with a quantity of one, while gear is grouped into
            // aggregates.
            ItemOrService service = (ItemOrService) prisoner;
            service.cost = prisoner.GetGoldValue();
            PriceAdjuster.CalculateBuyPrice(service, this);
            NPCMenuItemOrService menuOption = new NPCMenuItemOrService(service) { icon = prisoner.GetIcon(), name = prisoner.GetName(), description = prisoner.GetMenuDescription(), quantity = 1, filter = NPCMenuFilter.Slave,
                action = (serviceTemplate) => {
                    Buy(service);
                }
            };
            HUDController.Instance.AddTradeItemToMenu(menuOption);
        }
        void GenerateBuyItem(ItemAggregate aggregate)
        {
            ItemOrService service = (ItemOrService) aggregate.item;
            service.cost = aggregate.item.GetGoldValue();
            PriceAdjuster.CalculateBuyPrice(service, this);
            NPCMenuItemOrService menuOption = new NPCMenuItemOrService(service) { icon = aggregate.item.GetIcon(), name = aggregate.item.GetName(), description = aggregate.item.GetMenuDescription(), quantity = aggregate.quantity, filter = NPCMenuFilter.Gear,
                action = (serviceTemplate) => {
                    Buy(service);
                },
            };
            HUDController.Instance.AddTradeItemToMenu(menuOption);
        }
        protected override void BuildSellList()
        {
            var slaves = new List<ItemAggregate>();
            // Only prisoners can be sold here, and the player's other items are not offered.
            slaves.AddRange(Game.Instance.player.inventory.GetItemAggregatesOfType(typeof(Prisoner)));

            foreach (var aggregate in slaves)
            {
                GenerateSellSlaveItem(aggregate);
            }
        }
        private void GenerateSellSlaveItem(ItemAggregate aggregate)
        {
            ItemOrService service = (ItemOrService) aggregate.item;
            service.cost = aggregate.item.GetGoldValue();
            PriceAdjuster.CalculateSellPrice(service, this);
            NPCMenuItemOrService menuOption = new NPCMenuItemOrService(service) { icon = aggregate.item.GetIcon(), name = aggregate.item.GetName(), description = aggregate.item.GetMenuDescription(), quantity = aggregate.quantity, filter = NPCMenuFilter.Gear,
                action = (serviceTemplate) => {
                    Sell(service);
                }
            };
            HUDController.Instance.AddTradeItemToMenu(menuOption);
        }
        #endregion

        List<Item> GetPossibleItems()
        {
            // Each call returns new instances, so production slots never share an item.
            return new List<Item> { new Rope(), new Manacle() };
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Slaver.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Slaver building = new Slaver();
                this.SetBaseLocation(building);
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BuildingDataRow r = new Slaver.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
