/*
 * Runs the town's civic hub, owned by the town's mayor. Its trade menu sells mage tower rights,
 * tower room blueprints, town plots, land claims outside town and player-built workshops, and it
 * reports public opinion of the mayor. RefreshTradeMenuInternal fills the menu, and each entry's
 * action calls a private handler. The land and building handlers check the player's gold, pay this
 * building's inventory, update the town's plot counters and redraw the start menu. OnBuilt draws a
 * random land price and relationship threshold, which CreateDataRow writes to a BuildingDataRow
 * and Extract restores. UnderThreat and NoThreat switch the building's item needs between wartime
 * and peacetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance.SaveSystem;
using Defiance;
using DG.Tweening;
using Archmage.Stats;
using Archmage.ChunkyMageTower;
using Archmage.Services;

namespace Archmage
{
    public class TownCenter : Building
    {
        /// <summary>
        /// Base price of the tower request entry and the amount quoted in Request. It is also
        /// reused as the Storage Room blueprint price, so changing it moves both prices.
        /// </summary>
        public const int MageTowerLandCost = 2000;

        /// <summary>
        /// Drawn once in OnBuilt and saved with the building; within this class it is only written
        /// and persisted.
        /// </summary>
        private int landCost;
        /// <summary>
        /// The minimum relationship strength the mayor must have with the player before
        /// RequestRelationship grants tower land for free. Request also shows it in the option
        /// text.
        /// </summary>
        private int landRelationship;

        public override Character Owner
        {
            get
            {
                //Return the Mayor of town
                return town.Mayor;
            }
        }

        /// <summary>
        /// Sets the fixed defaults: a civic building that skips the minimum town and economy
        /// checks, is limited to one per town and takes no building slot. It starts with four
        /// needs, which UnderThreat and NoThreat later edit.
        /// </summary>
        public TownCenter()
        {
            this.buildingCategory = BuildingCategory.Civic;
            this.buildingType = BuildingType.TownCenter;
            this.menuPrompt = "Town Center";
            this.name = "Town Center";
            this.helpText = "Administrative and military center of the town.  Find quests, get local news, meet with the Lord Mayor, visit the jail.";
            flavorText = "";

            this.canVisit = true;
            baseBackground = "Textures/scene/TownCenter";
            this.minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            this.ignoreMinimumRequirements = true;
            this.onlyOnePerTown = true;
            this.consumesBuildingSlot = false;
            this.buildingAudioData.audioID = "AMB_Town_Center_Med";

            this.needs.Add(ItemTag.Livestock);
            this.needs.Add(ItemTag.Textile);
            this.needs.Add(ItemTag.Potion);
            this.needs.Add(ItemTag.Grain);

            OwnerJobType = JobType.Mayor;
        }

        /// <summary>
        /// Runs only when the building is first built, so Extract never calls it. A loaded town
        /// center keeps its saved land values and does not get the three soldier jobs a second
        /// time.
        /// </summary>
        public override void OnBuilt()
        {
            base.OnBuilt();

            AddJob(new JobSoldier());
            AddJob(new JobSoldier());
            AddJob(new JobSoldier());

            // The land price falls in the 350–500 band and the relationship threshold in the
            // 75–225 band, with 50 and 25 passed as the third argument.
            landCost = utility.RandomRange(350, 500, 50);
            landRelationship = utility.RandomRange(75, 225, 25);
        }

        public override void InitializeInventory(Inventory inventory)
        {
            base.InitializeInventory(inventory);

            // Runs after the base setup, so whatever gold the base method gave the inventory is
            // replaced with 100000.
            inventory.SetGold(100000);
        }

        public override void OnPlayerFirstVisitBuildingInternal()
        {

        }

        /// <summary>
        /// Each tag is added only if it is missing, so calling this again never duplicates a need.
        /// Potion is already present from the constructor, so usually only Armor and Weapon are
        /// added.
        /// </summary>
        public void UnderThreat()
        {
            //during war time, the city is under threat, changes its needs to weapons, potions, and armor
            name = "Town Center";

            if (!needs.Contains(ItemTag.Armor))
            {
                needs.Add(ItemTag.Armor);
            }

            if (!needs.Contains(ItemTag.Weapon))
            {
                needs.Add(ItemTag.Weapon);
            }

            if (!needs.Contains(ItemTag.Potion))
            {
                needs.Add(ItemTag.Potion);
            }
        }

        /// <summary>
        /// Removes Potion along with the two wartime tags. After this call the Potion need listed
        /// by the constructor is gone as well.
        /// </summary>
        public void NoThreat()
        {
            name = "Town Center";
            needs.Remove(ItemTag.Armor);
            needs.Remove(ItemTag.Weapon);
            needs.Remove(ItemTag.Potion);
        }

        protected override string GetToolTipInfoText()
        {
            // A closed building shows the base tooltip, and a town without a mayor shows empty
            // text. Otherwise the tooltip names the mayor inside a speaker style tag.
            if (IsClosed())
            {
                return base.GetToolTipInfoText();
            }
            else if (Owner == null)
            {
                return string.Empty;
            }

            //Format the owner's name with the speaker tag.
            return string.Format("Visit the office of <style=speaker>{0}</style>", Owner.FullName);
        }

        /// <summary>
        /// Builds the Actions section in a fixed order. Tower entries come first when the MageTower
        /// toggle is on, then land entries when BuyingLand is on, then build entries when a free
        /// plot exists, and Public Opinion always comes last.
        /// </summary>
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            NPCMenuHeaderData header = new NPCMenuHeaderData();
            header.headerText = "Actions";
            header.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(header);

            if (Constants.FeatureToggles.MageTower)
            {
                // The tower request disappears once the town has a mage tower, but the blueprints
                // are still listed.
                if (!town.HasMageTower())
                {
                    GenerateTowerRequestItem();
                }

                GenerateTowerBlueprintItems();
            }

            if (Constants.FeatureToggles.BuyingLand)
            {
                if (DoesTownHaveLandAvailable())
                {
                    GenerateBuyLandInTownItem();
                }

                GenerateBuyLandOutsideTownItem();
            }

            // Free plots are owned plots minus owned buildings. For example, 3 plots and 1
            // building leave 2 free, so the Raw and Workshop building entries appear; at 0 free
            // they are hidden.
            if (town.playerOwnedPlots - town.playerOwnedBuildings > 0)
            {
                List<BuildingCategory> categories = new List<BuildingCategory>();
                categories.Add(BuildingCategory.Raw);
                categories.Add(BuildingCategory.Workshop);

                foreach (Building building in Game.Instance.GetValidBuildings(town, categories))
                {
                    GenerateBuildBuildingItem(building);
                }
            }

            GeneratePublicOpinionItem();
        }

        /// <summary>
        /// The entry's price starts at MageTowerLandCost and is adjusted for this building. The
        /// menu action passes the service to Buy, and the service's executeMethod points at
        /// BuyMageTower, which makes no payment itself.
        /// </summary>
        private void GenerateTowerRequestItem()
        {
            ItemOrService service = new ItemOrService("Tower Request", "MageTowerPurchase", MageTowerLandCost, 0, 0, false);
            service.executeMethod = (obj) =>
            {
                BuyMageTower();
            };
            PriceAdjuster.CalculateBuyPrice(service, this);
            NPCMenuItemOrService data = new NPCMenuItemOrService(service);
            data.icon = "Action";
            data.name = "Tower Request";
            data.description = "Get land and permission to build a mage tower.";
            data.filter = NPCMenuFilter.Action;
            data.action = (Services.Service serviceTemplate) =>
            {
                Buy(service);
            };
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Each blueprint is offered only while its player stat flag is false. Buying one sets the
        /// flag through GenerateTowerBlueprintItem, so the entry is missing from the next menu
        /// refresh.
        /// </summary>
        private void GenerateTowerBlueprintItems()
        {
            StatsManager stats = Game.Instance.player.GetStats();

            NPCMenuOptionData data;

            if (!stats.GetBool("BlueprintDiningRoom"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Dining Room", "Purchase to build Dining Rooms in your tower. Allows you to order food from the nearest town.", "BlueprintDiningRoom", 800);
                HUDController.Instance.AddTradeItemToMenu(data);
            }

            if (!stats.GetBool("BlueprintStorageRoom"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Storage Room", "Purchase to build Storage Rooms in your tower. Increases your tower's storage capacity.", "BlueprintStorageRoom", MageTowerLandCost);
                HUDController.Instance.AddTradeItemToMenu(data);
            }

            if (!stats.GetBool("BlueprintGallery"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Gallery", "Purchase to build Galleries in your tower. Allows you to display treasured works of art.", "BlueprintGallery", 3500);
                HUDController.Instance.AddTradeItemToMenu(data);
            }

            if (!stats.GetBool("BlueprintWineCellar"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Wine Cellar", "Purchase to build Wine Cellars in your tower. Allows you to display prized bottles of wine.", "BlueprintWineCellar", 2500);
                HUDController.Instance.AddTradeItemToMenu(data);
            }

            if (!stats.GetBool("BlueprintStables"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Stables", "Purchase to build Stables in your tower. Allows you to house and visit your mounts.", "BlueprintStables", 1000);
                HUDController.Instance.AddTradeItemToMenu(data);
            }

            if (!stats.GetBool("BlueprintGameRoom"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Game Room", "Purchase to build Game Rooms in your tower. Gives you access to Entertainment in your home.", "BlueprintGameRoom", 1500);
                HUDController.Instance.AddTradeItemToMenu(data);
            }

            if (!stats.GetBool("BlueprintMusicRoom"))
            {
                data = GenerateTowerBlueprintItem("Blueprint: Music Room", "Purchase to build Music Rooms in your tower. Allows you to change the background music while at home.", "BlueprintMusicRoom", 8000);
                HUDController.Instance.AddTradeItemToMenu(data);
            }
        }

        /// <summary>
        /// The service's executeMethod captures blueprintBool and sets that stat to true. The stat
        /// key is therefore both the purchase record and the visibility check used by
        /// GenerateTowerBlueprintItems.
        /// </summary>
        private NPCMenuOptionData GenerateTowerBlueprintItem(string optionName, string description, string blueprintBool, int cost)
        {
            ItemOrService service = new ItemOrService(optionName, "Blueprint", cost, 0, 0, false);
            service.executeMethod = (obj) =>
            {
                Game.Instance.player.GetStats().SetBool(blueprintBool, true);
            };
            PriceAdjuster.CalculateBuyPrice(service, this);
            NPCMenuItemOrService data = new NPCMenuItemOrService(service);
            data.icon = "blueprintA";
            data.name = optionName;
            data.description = description;
            data.filter = NPCMenuFilter.Action;
            data.action = (Services.Service serviceTemplate) =>
            {
                Buy(service);
            };

            return data;
        }

        /// <summary>
        /// The base price comes from GetPlotCost and rises with each plot owned. CalculateBuyPrice
        /// fills data.adjustedPrice before the click, and the action passes that adjusted value to
        /// BuyLandInTown.
        /// </summary>
        private void GenerateBuyLandInTownItem()
        {
            int cost = GetPlotCost();

            NPCMenuOptionData data = new NPCMenuOptionData();
            data.icon = "Action";
            data.name = "Buy Land in Town";
            data.description = "Buy a single plot of land within this town";
            data.filter = NPCMenuFilter.Action;

            data.basePrice = cost;
            PriceAdjuster.CalculateBuyPrice(data, null, this);

            data.action = (Services.Service serviceTemplate) =>
            {
                BuyLandInTown(data.adjustedPrice);
            };

            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Uses the town's LandClaimCost as the base price. As with plots, the price adjusted for
        /// this building is what BuyLandClaim charges.
        /// </summary>
        private void GenerateBuyLandOutsideTownItem()
        {
            NPCMenuOptionData data = new NPCMenuOptionData();
            data.icon = "Action";
            data.name = "Buy Land outside of Town";
            data.description = "Buy a hex to build buildings on in the hex map";
            data.filter = NPCMenuFilter.Action;

            data.basePrice = town.LandClaimCost;
            PriceAdjuster.CalculateBuyPrice(data, null, this);

            data.action = (Services.Service serviceTemplate) =>
            {
                BuyLandClaim(data.adjustedPrice);
            };

            HUDController.Instance.AddTradeItemToMenu(data);
        }

        private void BuyLandInTown(int goldCost)
        {
            Player.Log("Player has requested to buy land in town");

            // If the player is short of gold, the refusal text is shown and the method returns
            // without paying or redrawing the start menu.
            if (Game.Instance.player.inventory.Gold < goldCost)
            {
                SystemConversation.SetPrimaryConversationText("You don't have enough to buy land here right now.");
                return;
            }

            // The gold goes into this building's inventory, and only then is the plot counted,
            // which enlarges the free plot count used in the trade menu.
            Game.Instance.player.inventory.PayGold(goldCost, inventory);

            town.playerOwnedPlots += 1;
            ShowStartMenu();
        }

        private void BuyLandClaim(int goldCost)
        {
            Player.Log("Player has requested to buy a land claim for land outside of town");

            if (Game.Instance.player.inventory.Gold < goldCost)
            {
                SystemConversation.SetPrimaryConversationText("You don't have enough to buy land right now.");
                return;
            }

            Game.Instance.player.inventory.PayGold(goldCost, inventory);
            // The player receives a HexLandClaim item tied to this town instead of a change to any
            // town counter.
            Game.Instance.player.inventory.Add(new HexLandClaim(town));
            ShowStartMenu();
        }

        /// <summary>
        /// Opens a three-option conversation: pay MageTowerLandCost, claim the land through loyalty
        /// (checked against landRelationship), or cancel. It hides the trade window first so that
        /// only these options are shown.
        /// </summary>
        private void Request()
        {
            Player.Log("Player has requested a mage tower");

            SystemConversation.SetPrimaryConversationText(string.Format("So you want the right to build a house here?  I will sell the right for {0}g. Or, if you prove yourself loyal, I could give it to you.", MageTowerLandCost));
            HUDController.Instance.HideWindowTrade();
            HUDController.Instance.ToggleStandardVerbs(true);
            HUDController.Instance.AddCustomPlayerOption(string.Format("I accept the terms to pay {0}g.", MageTowerLandCost), BuyMageTower);
            HUDController.Instance.AddCustomPlayerOption(string.Format("You know well my loyalty. (Minimum relationship {0}+, may fail)", landRelationship), RequestRelationship);
            HUDController.Instance.AddCustomPlayerOption("Nevermind.", CancelRequest);
        }

        /// <summary>
        /// With n plots owned, base B and step P, the result is P·n² + (B−P)·n + B. For example,
        /// B=100 and P=50 give 100 at n=0, 200 at n=1 and 400 at n=2.
        /// </summary>
        private int GetPlotCost()
        {
            int subtract = town.PlotCostIncreasePerPlotOwned * town.playerOwnedPlots * town.playerOwnedPlots;
            int append = (town.BasePlotCost - town.PlotCostIncreasePerPlotOwned) * town.playerOwnedPlots;

            return subtract + append + town.BasePlotCost;
        }

        /// <summary>
        /// Always returns true, so the in-town plot entry is shown whenever BuyingLand is on.
        /// </summary>
        private bool DoesTownHaveLandAvailable()
        {
            return true;
        }

        /// <summary>
        /// Creates the tower on a random adjacent hex that is not water, taken around the player's
        /// current top-level location. It registers the tower in ChunkyMageTower.MageTowers, gives
        /// the player a matching TowerInventory, and adds a road edge on that hex facing the town
        /// before placing the tower on the map.
        /// </summary>
        private void BuyMageTower()
        {
            MageTower mageTower = new MageTower(false, 2);
            mageTower.GetFreeRoom("RoomEmpty", 0, 0);

            //Select adjacent starter land.
            List<Location> hexList = Game.Instance.player.currentLocation.GetTopLevelLocation().GetAdjacentHexes().FindAll(n => n.IsWaterTile == false);
            Location location = utility.ChooseOne(utility.random, hexList);
            mageTower.X = location.x;
            mageTower.Y = location.y;

            ChunkyMageTower.MageTowers.Add(mageTower);
            Game.Instance.player.towerInventories.Add(new TowerInventory(mageTower));

            // When you buy mage tower property, establish a road between the mage tower and this town.
            HexDirection direction = Game.Instance.world.GetDirectionOfNeighbor(location, town);
            location.road = location.AddEdgeData(direction, location.road);

            town.AddNewTowerToMap(location);

            SystemConversation.SetPrimaryConversationText(string.Format("Deal. Chamberlain! See that our new mage is given property with a small home. Welcome to {0}.", town.name));

            // Travel happens only if the player confirms the dialog; declining leaves the tower
            // built and the player where they are.
            WindowConfirmDialog w = WindowConfirmDialog.Create("Go to your new Mage Tower now?", "You will depart immediately.");
            w.OnConfirm += () =>
            {
                Game.Instance.GoToMageTower(mageTower);
            };
        }


        /// <summary>
        /// Tracking entry for a new tower; its string is the tower name and town name joined by a
        /// semicolon, such as "Spire;Oakford".
        /// </summary>
        private class SpendItemNewMageTower : SpendDetails.ISpendItem
        {
            public Town town;
            public MageTower newTower;
            public string ToTrackingFriendlyString()
            {
                return newTower.name + ";" + town.name;
            }
        }

        /// <summary>
        /// Restores the standard verbs and trades first, so the menu state that Request changed is
        /// undone on both outcomes.
        /// </summary>
        private void RequestRelationship()
        {
            HUDController.Instance.ToggleStandardVerbs(false);
            HUDController.Instance.UnlockTrades();

            // If the player falls short of the threshold, the mayor loses 1 wellbeing,
            // timeForPlayer is set to 0, and the mayor records a social memory with a small
            // negative delta.
            if (Owner.relationships[Game.Instance.player].strength < landRelationship)
            {
                Owner.Wellbeing += -1;
                Owner.Set(Facts.timeForPlayer, 0);

                int delta = utility.RandomRange(-3, -1);

                Owner.Interact(MemoryType.Social, "Foolish utterance", Game.Instance.player, delta);

                SystemConversation.SetPrimaryConversationText("You think much too highly of yourself! Do not waste my time!");
                ShowStartMenu();
                return;
            }

            // On success the same tower, road and map steps as BuyMageTower run, with no gold
            // charged. Here AddNewTowerToMap is called before the road edge is added.
            MageTower mageTower = new MageTower(false, 2);
            mageTower.GetFreeRoom("RoomEmpty", 0, 0);

            //Select adjacent starter land.
            List<Location> hexList = Game.Instance.player.currentLocation.GetTopLevelLocation().GetAdjacentHexes().FindAll(n => n.IsWaterTile == false);
            Location location = utility.ChooseOne(utility.random, hexList);
            mageTower.X = location.x;
            mageTower.Y = location.y;

            ChunkyMageTower.MageTowers.Add(mageTower);
            Game.Instance.player.towerInventories.Add(new TowerInventory(mageTower));

            town.AddNewTowerToMap(location);

            // When you buy mage tower property, establish a road between the mage tower and this town.
            HexDirection direction = Game.Instance.world.GetDirectionOfNeighbor(location, town);
            location.road = location.AddEdgeData(direction, location.road);

            SystemConversation.SetPrimaryConversationText(string.Format("I trust we can help each other in the years to come. Chamberlain! See that our new mage is given property with a small home. Welcome to {0}.", town.name));

            ShowStartMenu();
            WindowConfirmDialog w = WindowConfirmDialog.Create("Go to your new Mage Tower now?", "You will depart immediately.");
            w.OnConfirm += () =>
            {
                Game.Instance.GoToMageTower(mageTower);
            };
        }

        /// <summary>
        /// Reverses what Request did to the HUD, bringing the standard verbs and trades back
        /// without any purchase.
        /// </summary>
        private void CancelRequest()
        {
            HUDController.Instance.ToggleStandardVerbs(false);
            HUDController.Instance.UnlockTrades();
        }

        /// <summary>
        /// The base price is the building's buildingCost, adjusted for this building; the action
        /// passes data.adjustedPrice and the same building instance to BuildPlayerBuilding.
        /// </summary>
        private void GenerateBuildBuildingItem(Building building)
        {
            NPCMenuOptionData data = new NPCMenuOptionData();
            data.icon = "Action";
            data.name = "Build " + building.name;
            data.description = "Build your own " + building.name + " on one of your plots in this town.";
            data.basePrice = building.buildingCost;
            PriceAdjuster.CalculateBuyPrice(data, null, this);
            data.filter = NPCMenuFilter.Action;
            data.action = (Services.Service serviceTemplate) =>
            {
                BuildPlayerBuilding(building, data.adjustedPrice);
            };

            HUDController.Instance.AddTradeItemToMenu(data);
        }

        private void BuildPlayerBuilding(Building building, int cost)
        {
            Player.Log(string.Format("Player has requested to build a building {0} in town", building.GetType()));

            // Two gold checks apply: CanBuildBuilding compares against the base buildingCost, and
            // this line compares against the adjusted cost. Failing either shows the money
            // message.
            if (!CanBuildBuilding(building) || Game.Instance.player.inventory.Gold < cost)
            {
                SystemConversation.SetPrimaryConversationText("You don't have enough money to build that.");
                return;
            }

            // The town tries to place the building before any gold is taken. If placement fails,
            // the method returns with no payment and no message.
            if (!town.AttemptBuildBuilding(building, town))
            {
                return;
            }

            Game.Instance.player.inventory.PayGold(cost, inventory);

            // After payment the building becomes player-owned and visitable, and counting it in
            // playerOwnedBuildings uses up one free plot.
            building.SetPlayerOwnership(true);

            building.canVisit = true;

            town.playerOwnedBuildings += 1;

            ShowStartMenu();
        }

        /// <summary>
        /// Checks only the unadjusted buildingCost; the adjusted price is checked separately by the
        /// caller.
        /// </summary>
        private bool CanBuildBuilding(Building building)
        {
            return Game.Instance.player.inventory.Gold >= building.buildingCost;
        }

        /// <summary>
        /// A free action with no price, handled by PublicOpinion.
        /// </summary>
        private void GeneratePublicOpinionItem()
        {
            NPCMenuOptionData data = new NPCMenuOptionData();
            data.icon = "Action";
            data.name = "Public Opinion";
            data.description = "Ask what the general public opinion is of the Lord Mayor.";
            data.filter = NPCMenuFilter.Action;
            data.action = (Services.Service serviceTemplate) =>
            {
                PublicOpinion();
            };

            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Builds an Archives entry whose action is AccessArchives; RefreshTradeMenuInternal does
        /// not add it.
        /// </summary>
        private void GenerateAccessArchivesItem()
        {
            NPCMenuOptionData data = new NPCMenuOptionData();
            data.icon = "Action";
            data.name = "Archives";
            data.description = "Look through a town's history.";
            data.filter = NPCMenuFilter.Action;
            data.action = (Services.Service serviceTemplate) =>
            {
                AccessArchives();
            };

            HUDController.Instance.AddTradeItemToMenu(data);
        }

        private void PublicOpinion()
        {
            Player.Log("Is asking about the public opinion of the mayor");

            // The mayor's opinion score is shown both as a verb phrase and as the raw number, for
            // example "The people <phrase> (<score>) the Lord Mayor."
            int opinion = town.PublicOpinion(town.Mayor);
            SystemConversation.SetPrimaryConversationText(String.Format("The people {0} ({1}) the Lord Mayor.", Relationship.RelationshipScoreAsVerbPhrase(opinion), opinion));
            ShowStartMenu();
        }

        private void AccessArchives()
        {
            Player.Log("Player is checking the town archives");
            // Sends the town's calendar through the ShowCalendar event and then picks one of two
            // archivist lines at random.
            Messenger<Calendar>.Broadcast(Events.ShowCalendar, town.calendar);
            SystemConversation.SetPrimaryConversationText(utility.Choose("Just leave everything the way you found it, please.", "Try not to disturb the archivists."));
            ShowStartMenu();
        }

        /// <summary>
        /// Marks the building damaged and sets nextOpenDate from Game.Instance.Now, then calls
        /// AddDays with a random count drawn from 15 to 45.
        /// </summary>
        public override void Damage()
        {
            damaged = true;

            nextOpenDate = Game.Instance.Now;

            int open = utility.RandomRange(15, 45); //random number between 15,45 days
            nextOpenDate.AddDays(open);
        }

        /// <summary>
        /// Destroying the town center only damages it; the building itself is not removed.
        /// </summary>
        public override void Destroy()
        {
            Damage();
        }

        protected void DemoWin() //Plays the victory sound.
        {
            // new Vector3() is the zero vector, so the sound is placed at the world origin.
            MasterAudioObjectController.PlaySound("VictorySuccess", new UnityEngine.Vector3());
        }

        /// <summary>
        /// If this building was already saved in the current pass, its existing row id is returned,
        /// so one building never gets two rows. SaveRow is called before the row's fields are
        /// filled in.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            TownCenter.BuildingDataRow row = new BuildingDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseLocationRow(this);

            row.landCost = landCost;
            row.landRelationship = landRelationship;

            return row.id;
        }

        /// <summary>
        /// Adds the two land fields to the base building row.
        /// </summary>
        public class BuildingDataRow : Building.AbstractBuildingDataRow
        {
            public int landCost;
            public int landRelationship;

            public BuildingDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(TownCenter.BuildingDataRow).ToString();
            }

            /// <summary>
            /// Builds a fresh TownCenter through its constructor, then restores the base location
            /// and the saved land values; OnBuilt is not called, so nothing is redrawn at random.
            /// </summary>
            public override ISaveable Extract()
            {
                TownCenter building = new TownCenter();
                SetBaseLocation(building);

                building.landCost = this.landCost;
                building.landRelationship = this.landRelationship;

                return building;
            }
        }
    }
}
