/*
 * Defines a workshop where the player buys and sells boats, and it can only be placed next to
 * water. Its inventory is stocked from its shipwright job. The trade menu offers that inventory
 * for purchase, and it offers for sale both the boats in the player's inventory and the boats
 * moored on adjacent water hexes. A bought boat goes either into the player's inventory or, if it
 * cannot be picked up, onto a free adjacent water hex. A sale pays the player, moves the boat into
 * this building's inventory, records business with the owner and reopens the start menu.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Defiance;
    using Defiance.SaveSystem;

    public class Shipwright : Building
    {
        public Shipwright() : base()
        {
            name = "Shipwright";
            menuPrompt = "Shipwright";
            helpText = "Buy nautical crafts.";
            canVisit = true;
            baseBackground = "Textures/scene/Shipwright";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Shipwright;
            minimumTownSize = TownSize.LargeTown;
            minimumEconomy = EconomyState.Average;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Shipwright_Med";
            needs.Add(ItemTag.Wood);
            needs.Add(ItemTag.Textile);
            needs.Add(ItemTag.Tool);
            produces.Add(ItemTag.Boat);
            OwnerJobType = JobType.Shipwright;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // ProduceItems and GenerateInventory both draw their output from this job through
            // ProduceFromJob.
            AddJob(new JobShipwright());
        }

        #region Production

        public override List<Item> ProduceItems(Random random) { return ProduceFromJob(null); }

        public override void GenerateInventory(Random random, Inventory inventory)
        {
            // The stock comes from the job's output, and the random source is not used.
            List<Item> items = ProduceFromJob(null);
            inventory.Add(items);
        }
        #endregion

        public override bool RequirementsMet(Location proposedLocation)
        {
            // The base requirements are checked first. After that, the site qualifies only if at
            // least one adjacent hex is water, so a location with no adjacent water is rejected.
            if (!base.RequirementsMet(proposedLocation)) { return false; }
            if (proposedLocation.GetAdjacentWaterHexes().Count > 0) { return true; }
            return false;
        }

        #region Trade

        protected override void BuildBaseList()
        {
            NPCMenuHeaderData header = new NPCMenuHeaderData();
            header.headerText = "Ships";
            header.filter = NPCMenuFilter.Gear;
            HUDController.Instance.AddTradeHeaderToMenu(header);

            // Only Boat aggregates are listed, so other items in this inventory never appear among
            // the ships for sale.
            foreach (var aggregate in inventory.GetItemAggregatesOfType(typeof(Boat)))
            {
                GenerateBuyItem(aggregate);
            }
        }
        protected override void BuildSellList()
        {
            // This building's own hex is looked up so that boats moored on neighbouring water can
            // also be offered for sale.
            var daHex = Game.Instance.world.locationDictionary[Position];
            var boats = new List<ItemAggregate>();
            boats.AddRange(Game.Instance.player.inventory.GetItemAggregatesOfType(typeof(Boat)));

            foreach (var aggregate in boats)
            {
                GenerateBoatSaleItem(aggregate);
            }

            // Each adjacent water hex is checked on its own, and hexes with no boat are skipped
            // inside GenerateShipSaleItem.
            foreach (var hex in daHex.GetAdjacentWaterHexes())
            {
                GenerateShipSaleItem(hex);
            }
        }

        private void GenerateBuyItem(ItemAggregate aggregate)
        {
            // Whether the boat can be picked up decides where it goes: into the player's inventory
            // through BuyBoat, or onto the water through BuyShip.
            var boat = aggregate.item as Boat;

            var service = (ItemOrService) aggregate.item;
            // Both inventory flags are cleared, and placement is left to the execute method that
            // is set below.
            service.putInInventory = false;
            service.removefromInventory = false;
            // The starting price is the item's gold value, which CalculateBuyPrice then adjusts
            // for this building.
            service.cost = aggregate.item.GetGoldValue();
            if (boat.canPickUp)
            {
                service.executeMethod = BuyBoat;
            }
            else
            {
                service.executeMethod = BuyShip;
            }
            PriceAdjuster.CalculateBuyPrice(service, this);
            NPCMenuItemOrService menuOption = new NPCMenuItemOrService(service) { icon = aggregate.item.GetIcon(), name = aggregate.Name, description = aggregate.item.GetMenuDescription(), quantity = aggregate.quantity, filter = NPCMenuFilter.Gear,
                action = (serviceTemplate) => {
                    // For a ship, CanPurchase first checks for a free water hex. If there is none,
                    // it sets the refusal text and Buy is never called.
                    if(CanPurchase(boat))
                        Buy(service);
                }
            };
            HUDController.Instance.AddTradeItemToMenu(menuOption);
        }

        private void GenerateBoatSaleItem(ItemAggregate aggregate)
        {
            // This follows the same pattern as the buy option, but the price comes from
            // CalculateSellPrice and the action sells through SellBoatInInventory instead of Buy.
            var service = (ItemOrService) aggregate.item;
            service.putInInventory = false;
            service.removefromInventory = false;
            service.cost = aggregate.item.GetGoldValue();
            PriceAdjuster.CalculateSellPrice(service, this);
            NPCMenuItemOrService menuOption = new NPCMenuItemOrService(service)
            {
                icon = aggregate.item.GetIcon(),
                name = aggregate.item.GetName(),
                description = aggregate.item.GetMenuDescription(),
                quantity = aggregate.quantity,
                filter = NPCMenuFilter.Gear,
                action = (serviceTemplate) => {
                    SellBoatInInventory(service);
                },
            };
            HUDController.Instance.AddTradeItemToMenu(menuOption);
        }

        private void GenerateShipSaleItem(Location waterHex)
        {
            // A water hex with no moored boat produces no menu option.
            if(waterHex.boat == null)
            {
                return;
            }
            Boat daBoat = waterHex.boat;

            NPCMenuOptionData menuOption = new NPCMenuOptionData();
            menuOption.icon = daBoat.GetIcon();
            menuOption.name = daBoat.GetName();
            menuOption.description = daBoat.GetMenuDescription();
            // A moored boat is a single vessel, so the quantity is fixed at one.
            menuOption.quantity = 1;
            menuOption.basePrice = daBoat.GetGoldValue();
            // The action reads menuOption.adjustedPrice when it runs and passes it to
            // SellBoatOnHex as the amount paid.
            PriceAdjuster.CalculateSellPrice(menuOption, (ItemOrService) daBoat, this);
            menuOption.filter = NPCMenuFilter.Gear;
            menuOption.action = (serviceTemplate) =>
            {
                SellBoatOnHex(waterHex, menuOption.adjustedPrice);
            };

            HUDController.Instance.AddTradeItemToMenu(menuOption);
        }

        bool CanPurchase(Boat boat)
        {
            // Only a BoatShip needs a free water hex, and any other boat passes. For example, if
            // both adjacent water hexes already hold boats, no free hex is found and the purchase
            // is refused.
            if (boat is BoatShip)
            {
                if (Game.Instance.world.locationDictionary[Position].GetAdjacentWaterHexes().Where(hex =>  hex.boat == null).FirstOrDefault() == null)
                {
                    SystemConversation.SetPrimaryConversationText("There isn't any water nearby for the ship, so I can't sell it to you.");
                    return false;
                }
            }
            return true;
        }
        void BuyBoat(object payload)
        {
            var boat = payload as Item;
            inventory.Move(Game.Instance.player.inventory, boat);
        }

        void BuyShip(object payload)
        {
            var ship = payload as Boat;
            // This repeats the search from CanPurchase. If no free hex remains, the method returns
            // and the ship stays in this inventory.
            Location waterHex = Game.Instance.world.locationDictionary[Position].GetAdjacentWaterHexes().Where(hex =>  hex.boat == null).FirstOrDefault();
            if (waterHex == null)
            {
                return;
            }
            // The ship is placed on the hex and its purchase hook runs before it is removed from
            // the shipwright's inventory.
            ship.UpdateLocation(waterHex);
            ship.OnPurchase();
            inventory.Remove(ship);
        }

        void SellBoatInInventory(object payload)
        {
            Player.Log("Player is selling a boat from their inventory");
            var service = payload as ItemOrService;
            if(service == null) { DLogger.Error(943, "Invalid payload to SellBoatInInventory", ErrorSeverity.Error, ProcessTag.Trade); return; }
            var boat = service.payload as Boat;
            // If the move fails, the error is logged and no gold is paid, so the player keeps the
            // boat.
            if (!Game.Instance.player.inventory.Move(inventory, boat))
            {
                DLogger.Error(944, "Failed to move " + boat?.name + " from player to vendor inventory", ErrorSeverity.Error, ProcessTag.Trade);
                return;
            }
            // The adjusted sell price is truncated to an int before it is added to the player's
            // gold.
            Game.Instance.player.inventory.AddGold((int) service.adjustedCost, true);
            this.Owner.DoBusiness(service.name);
            ShowStartMenu();
        }
        void SellBoatOnHex(object payload, int price)
        {
            Player.Log("Player is selling a boat from a neighboring hex");
            var daWaterHex = payload as Location;
            // The boat is read once here and added to this inventory. Afterwards its sell hook
            // runs and UpdateLocation(null) detaches it from the hex.
            var daBoat = daWaterHex.boat;
            Game.Instance.player.inventory.AddGold(price, true);
            inventory.Add(daBoat, true);
            this.Owner.DoBusiness(daBoat.GetName());
            daWaterHex.boat.OnSell();
            daWaterHex.boat.UpdateLocation(null);
            ShowStartMenu();
        }

        #endregion

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Shipwright.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Shipwright building = new Shipwright();
                this.SetBaseLocation(building);
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            // An already recorded object returns its existing id instead of writing a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BuildingDataRow r = new Shipwright.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
