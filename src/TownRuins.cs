/*
 * Represents a destroyed town that the player can search for loot a limited number of times and
 * can pay to rebuild into a new Town. StartBuilding records the start date and spends resources.
 * Once enough hours pass, PassTime creates the town, hands over key items, places a village
 * decoration and removes the ruins from the world. Init or the serialization constructor
 * subscribes the tick and session-close handlers; OnCloseSession or CleanUpRuins unsubscribes.
 * Saving writes a TownRuinsDataRow, and loading builds the object in Extract before FillReference
 * resolves items and the start date.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class TownRuins: Location
    {
        int lootOpportunities = 0;
        WorldDate startedBuilding = null;
        List<Item> keyItems = new List<Item>();

        string newTownName = null;
        string newTownAffiliation = null;

        /// <summary>
        /// Extract builds loaded ruins with this constructor, so it attaches the hour and
        /// session-close handlers itself. An instance should get them here or from Init, not from
        /// both.
        /// </summary>
        [ForSerializationOnly]
        TownRuins()
        {
            Messenger<float>.AddListener(Events.PassHours, PassTime);
            ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
        }

        void OnCloseSession()
        {
            // A closed session's ruins stop receiving hour ticks, so they rebuild nothing in the next game.
            Messenger<float>.RemoveListener(Events.PassHours, PassTime);
            ApplicationMaster.Instance.OnCloseSession -= OnCloseSession;
        }

        /// <summary>
        /// Only stores the search count; the handlers are attached later by Init.
        /// </summary>
        public TownRuins(string _name, int _mapx, int _mapy, LocationType _type, int lootOpportunities): base(_name, _mapx, _mapy, _type)
        {
            this.lootOpportunities = lootOpportunities;
        }

        public override void Init()
        {
            // Init replaces the id, the name and the flags, marking this as an unknown,
            // unvisitable Ruin location.
            id = Game.Instance.GetNextId();
            name = "Town Ruins";
            known = false;
            isRaining = false;
            isOutside = true;
            isTown = false;
            canVisit = false;
            visited = false;
            hasMageTower = false;
            hasForest = false;
            canHaveDecorations = false;
            baseBackground = null;
            type = LocationType.Ruin;
            Messenger<float>.AddListener(Events.PassHours, PassTime);
            ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
        }

        public int GetLootOpportunities()
        {
            return lootOpportunities;
        }

        public void AddKeyItems(List<Item> newItems)
        {
            keyItems.AddRange(newItems);
        }

        /**
         * The player tries searching for loot.
         * Returns the gold and items found and how many more times the player can search here,
         * or null if the ruins can't be searched anymore.
         */
        public RuinsLootData SearchRuins()
        {
            if (!CanSearch())
            {
                return null;
            }
            
            RuinsLootData lootData = new RuinsLootData();

            // Integer division spreads the key-item chance over the searches left: 25 with 4 left,
            // 33 with 3, and 100 at 1. On the last search, a d100 roll of 100 or less therefore
            // always finds loot and takes every remaining key item. Math.Max guards the division,
            // and lootChance never falls below townRuinsLootChance.
            int keyItemPercentileTargetRange = 100 / Math.Max(lootOpportunities, 1);
            int lootChance = Math.Max(Constants.townRuinsLootChance, keyItemPercentileTargetRange);
            int roll = utility.d100();
            if (roll <= lootChance)
            {
                lootData.gold = utility.RandomRange(Constants.townRuinsMinGoldFind, Constants.townRuinsMaxGoldFind);
                for (int i = 0, keyItemCount = keyItems.Count; i < keyItemCount; i++)
                {
                    int itemRoll = utility.d100();
                    if (itemRoll <= keyItemPercentileTargetRange)
                    {
                        // Take removes from keyItems; the loop runs over the count taken before
                        // the loop, so every key item still gets its roll.
                        Item takenItem = keyItems.Take();
                        lootData.items.Add(takenItem);
                    }
                }
            }
            else if (roll > 95)
            {
                // A critical fail needs both a failed loot roll and a roll above 95, so it cannot
                // happen once lootChance reaches 96. A failed roll of 95 or less returns no gold
                // or items.
                lootData.criticalFail = true;
            }

            // Every search uses up one opportunity, whether it found loot, failed or critically
            // failed.
            lootOpportunities--;
            lootData.lootChancesLeft = lootOpportunities;

            return lootData;
        }

        public bool CanSearch()
        {
            return lootOpportunities > 0;
        }
        
        public bool CanBuild()
        {
            if (startedBuilding != null)
            {
                return false;
            }
            
            // Player can't rebuild on water or lava.
            if (Game.Instance.world.locationDictionary[Position].baseEnvironment.IsOneOf(BaseEnvironments.BodyOfWater, BaseEnvironments.Lava))
            {
                return false;
            }
           
            Player player = Game.Instance.player;
            int stone = player.inventory.GetQuantity(typeof(Stone));
            int wood = player.inventory.GetQuantity(typeof(Wood));
            
            // Player can't rebuild if they don't have enough resources.
            if (player.inventory.Gold < Constants.townRebuildCostGold)
            {
                return false;
            }

            // Stone and wood are checked only when their cost is positive, while the gold check
            // above applies at any cost.
            if (Constants.townRebuildCostStone > 0 && stone < Constants.townRebuildCostStone)
            {
                return false;
            }
            
            if (Constants.townRebuildCostWood > 0 && wood < Constants.townRebuildCostWood)
            {
                return false;
            }

            return true;
        }
        
        public void ShowNewTownUI()
        {
            Messenger<TownRuins>.Broadcast(Events.ShowNewTownWindow, this);
        }

        public void SetNewTownName(string name)
        {
            newTownName = name;
        }

        public void SetNewTownAffiliation(string affiliation)
        {
            newTownAffiliation = affiliation;
        }
        
        public void StartBuilding()
        {
            // Wood and stone are checked before startedBuilding is set or anything is removed, so
            // a failed check leaves the ruins and the inventory unchanged.
            Player player = Game.Instance.player;
            int wood = player.inventory.GetQuantity(typeof(Wood));
            int stone = player.inventory.GetQuantity(typeof(Stone));

            // Log an error if the player's rebuild button is enabled without the appropriate resources.
            if (Constants.townRebuildCostWood > 0 && wood < Constants.townRebuildCostWood)
            {
                DLogger.Error(60, "Player should have enough wood to rebuild town", ProcessTag.Character);
                return;
            }

            if (Constants.townRebuildCostStone > 0 && stone < Constants.townRebuildCostStone)
            {
                DLogger.Error(61, "Player should have enough stone to rebuild town", ProcessTag.Character);
                return;
            }
            
            // Start building.
            startedBuilding = Game.Instance.Now;

            // Spend resources.
            player.inventory.Remove(typeof(Wood), Constants.townRebuildCostWood);
            player.inventory.Remove(typeof(Stone), Constants.townRebuildCostStone);

            // The gold cost is taken from the player's pockets.
            Game.Instance.SpendPockets(
                Constants.townRebuildCostGold,
                new SpendDetails() { reason = SpendReason.BuildTown }
            );
            
            // Refresh menu to get rid of build button (preventing more clicks, spending, etc).
            Menu.Refresh();
        }
        
        public string GetSearchMenuTooltip()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Spend " + TimeUIText.GetInDays(Constants.townRuinsLootTime) + " to search for loot.");
            // Uses the count at call time, pluralizing "time" to match it.
            builder.AppendLine($"These ruins can be searched {lootOpportunities} more {utility.Pluralize("time", lootOpportunities)}");
            return builder.ToString();
        }
        
        public string GetBuildMenuTooltip()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Spend " + TimeUIText.GetInDays(Constants.townRebuildTime) + " to re-establish a town here.");
            builder.AppendLine($"Rebuilding will take:\n{Tag.Gold(Constants.townRebuildCostGold)} {Tag.Wood(Constants.townRebuildCostWood)} {Tag.Stone(Constants.townRebuildCostStone)}");
            return builder.ToString();
        }
        
        void PassTime(float time)
        {
            if (startedBuilding == null)
            {
                return;
            }

            // Check to see if it should be done building
            var timeProgress = (Game.Instance.Now - startedBuilding).InPartialHours;
            // The tick's hour argument is ignored. Progress is the in-game time since
            // startedBuilding, so the check still passes if hours arrive in large jumps.
            if (timeProgress >= Constants.townRebuildTime)
            {
                // GenerateTown runs first because it reads keyItems, which CleanUpRuins clears.
                // CleanUpRuins also nulls startedBuilding and removes this listener, so this block
                // runs at most once per ruins.
                GenerateTown(utility.random);
                CleanUpRuins();
                
                // Place a village decoration on the map now that the town has been rebuilt.
                var townHexLocation = Game.Instance.world.locationDictionary[Position];
                // The decoration goes on the hex location at Position, not on this ruins object.
                WorldGenerator.CreateDecoration(utility.random, townHexLocation, HexMapLayer.AboveDecorations, new[] {LocationDecorationTag.Village});

                // Switch back to the HexMap if the player is at this location and the HexMap isn't showing.
                if (!HUDController.Instance.IsHexMapShowing && Game.Instance.player.currentLocation == Game.Instance.world.locationDictionary[Position])
                {
                    HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
                }
            }
        }
        
        /// <summary>
        /// Builds the replacement town at the ruins' coordinates with the chosen name and gives it
        /// the key items and the hex's environment. It parents the town to the hex location and
        /// registers it in the world's location list, town list and town dictionary before
        /// generating its contents.
        /// </summary>
        void GenerateTown(System.Random random)
        {
            // What's the original TownRuins location?
            var location = Game.Instance.world.locationDictionary[Position];
            
            // We need to create a new town. 
            var newTown = new Town(random, newTownName, x, y, LocationType.Town);

            // Pass the key items over to the new town from the ruins.
            newTown.inventory.Add(keyItems, true);

            newTown.baseEnvironment = location.Environment.environment;
            newTown.ParentLocation = location;
            Game.Instance.world.locations.Add(newTown);
            Game.Instance.world.towns.Add(newTown);
            // Dictionary.Add throws if a town is already keyed at these coordinates.
            Game.Instance.world.townDictionary.Add(new Vector2Int(newTown.x, newTown.y), newTown);
            
            // Runs last, once the town is in every world collection above.
            newTown.GenerateTownPostMap(random);
        }

        void CleanUpRuins()
        {
            Messenger<float>.RemoveListener(Events.PassHours, PassTime);

            // Clean up the stuff we created for the ruins and get rid of all references now.
            keyItems.Clear();
            startedBuilding = null;
            // Removes the ruins from each world collection. The simulatable and location-inventory
            // facts are removed only when present.
            Game.Instance.world.locations.Remove(this);
            Game.Instance.world.townRuins.Remove(this);
            Game.Instance.world.townRuinsDictionary.Remove(Position);
            if (this.Has<SimulatableObject>(Facts.simulatable))
                this.Remove(Facts.simulatable);
            if (this.Has<Inventory>(Facts.locationInventory))
                this.Remove(Facts.locationInventory);
        }
        
        public class TownRuinsDataRow : DataRow
        {
            public ulong startedBuildingID;
            public int lootOpportunities;
            public string newTownName;
            public string newTownAffiliation;
            public List<ulong> keyItemsIDs = new List<ulong>();
        
            public TownRuinsDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Location.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The private constructor subscribes the handlers, and the object initializer
                // restores the scalar fields. Key items and the start date stay empty here and are
                // filled later by FillReference from the stored ids.
                var ruins = new TownRuins()
                {
                    lootOpportunities = lootOpportunities,
                    newTownName = newTownName,
                    newTownAffiliation = newTownAffiliation,
                };
                SetBaseLocation(ruins);
                return ruins;
            }
        }

        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for these ruins in this save pass, so an object
            // reached through several references is written once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new TownRuinsDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseLocationRow(this);
            foreach (var keyItem in keyItems)
            {
                row.keyItemsIDs.Add(keyItem.CreateDataRow());
            }
            // Is 0 when building has not started, since a null start date gives a null ulong.
            row.startedBuildingID = (startedBuilding?.CreateDataRow()).GetValueOrDefault();
            row.lootOpportunities = lootOpportunities;
            row.newTownName = newTownName;
            row.newTownAffiliation = newTownAffiliation;
            
            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            var castRow = row as TownRuinsDataRow;

            // Appends to keyItems, which is empty on an instance from Extract. Ids that resolve to
            // something other than an Item are added as null by the as cast.
            foreach (ulong id in castRow.keyItemsIDs)
            {
                keyItems.Add(GameSaveSystem.GetById(id) as Item);
            }

            startedBuilding = GameSaveSystem.GetById(castRow.startedBuildingID) as WorldDate;
        }
    }
}
