/*
 * Models a settlement on the world map: its population, economy, military, buildings, trade and
 * the player's standing with it. TownDataRow flattens a town into IDs and ints for saving.
 * CreateDataRow writes that row, Extract rebuilds the scalars through the private constructor, and
 * FillReference resolves the saved IDs into objects afterwards. At world generation the public
 * constructor rolls walls, size and economy, but buildings are generated only on the player's
 * first visit. Visits, nearby ticks and monthly refreshes then drive growth, stat decay, jobs,
 * quest sources and price resets, while the menu, sneak and climb callbacks chain through event
 * cards. Destruction removes every link to the town and puts ruins in its place.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using DarkTonic.MasterAudio;
using Defiance;
using Defiance.SaveSystem;
using Archmage.Legacy;
using Archmage.DataStructure;

namespace Archmage
{
    public class Town : Location, ITextGenContext, ISimulatable, IFactable, ISaveable, IHasPricePerks
    {
        /// <summary>
        /// Raised at the end of OnPlayerVisitInternal, after the calendar, jobs, NPCs, annual
        /// refresh and conclave check have been processed, so listeners see the updated town.
        /// </summary>
        public static event Action<Town> OnTownVisited;
        
        #region Save

        /// <summary>
        /// Flat save record for a town. Enums are stored as ints, object references as ulong row
        /// IDs, and dictionaries as pairs of parallel key and value lists, so the row holds only
        /// plain data.
        /// </summary>
        public class TownDataRow : Location.DataRow
        {
            public ulong raceID;

            /// <summary>
            /// IDs of single referenced objects; CreateDataRow writes 0 for any of them whose
            /// reference is null.
            /// </summary>
            public ulong townQuestSourcesID;
            public ulong guardOnGateDutyID;
            public ulong calendarID;
            public ulong lastAnnualRefreshedID;
            public int theme;

            [Obsolete] public List<ulong> guardsIDs = new();

            /// <summary>
            /// Stores the int value of each BuildingType. FillReference later drops any type that
            /// no longer yields a building instance.
            /// </summary>
            public List<int> buildingTypes = new();
            public List<ulong> householdsIDs = new();
            public List<ulong> npcsIDs = new();
            public float reputation;
            public int playerOwnedPlots;
            public int playerOwnedBuildings;
            public List<ulong> unsafeHexesIDs = new();
            public List<int> imports = new();
            public List<int> exports = new();
            public List<ulong> graveyardIDs = new();
            public List<ulong> tradeSources = new();
            public float wanted;
            public int currentPopulation;
            public Queue<int> populationHistory = new();
            public float economy;
            public float unrest;
            public int buildingSlots;
            public bool walled;
            public List<ulong> armiesIDs = new();

            public List<ulong> townsConnectedByRoadsIDs = new();
            public List<ulong> townsConnectedByWaterIDs = new();
            public List<ulong> guardsOnDefenseIDs = new();

            public List<ulong> questStateSourcesIDs = new();

            public float military;
            public int guardPoolMax;
            public int timesDefended;
            public int economyState;
            /// <summary>
            /// Parallel lists: the value at each index belongs to the key at the same index, so
            /// both are written in one loop and read by the same index, and they must have the same
            /// length.
            /// </summary>
            public List<int> itemsPurchasedKeys = new();
            public List<int> itemsPurchasedValues = new();
            /// <summary>
            /// Same parallel-list layout as the purchase counts, holding the cached price roll for
            /// each commodity tag.
            /// </summary>
            public List<int> commodityPriceRandomizationKeys = new();
            public List<float> commodityPriceRandomizationValues = new();
            public bool hasBeenDestroyedByIgnoringDQ;

            public TownDataRow()
            {
                // Each new row takes a fresh ID from the save system, and other rows use that ID
                // to refer back to this town.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(TownDataRow).ToString();
            }

            /// <summary>
            /// This function is to be called on the local machine. 
            /// It will create a copy of the game state object using the current state of the data row.
            /// </summary>
            public override ISaveable Extract()
            {
                // The serialization constructor leaves the town empty. Only scalar state is copied
                // here; references to other saved objects wait for FillReference, once all rows
                // exist.
                var t = new Town();
                SetBaseLocation(t);
                return t;
            }

            public override void SetBaseLocation(Location location)
            {
                base.SetBaseLocation(location);

                // The location must be a Town: any other type gives null and the first field write
                // throws.
                var town = location as Town;

                town.theme = (TownThemeType)theme;
                foreach (var b in buildingTypes) town.buildingTypes.Add((BuildingType)b);
                town.reputation = reputation;
                town.playerOwnedPlots = playerOwnedPlots;
                town.playerOwnedBuildings = playerOwnedBuildings;
                town.wanted = wanted;
                town.currentPopulation = currentPopulation;
                town.economy = economy;
                town.unrest = unrest;
                town.buildingSlots = buildingSlots;
                town.walled = walled;
                town.military = military;
                town.guardPoolMax = guardPoolMax;
                town.timesDefended = timesDefended;

                // Imports and exports are restored from the saved values rather than recalculated,
                // so they match the saved town until something calls RecalculateImportsExports.
                foreach (var i in imports) town.imports.Add((ItemTag)i);
                foreach (var e in exports) town.exports.Add((ItemTag)e);

                town.economyState = (EconomyState)economyState;

                // Rebuilds the monthly purchase counts from the parallel lists. Dictionary.Add
                // throws on a repeated key, which cannot arise from lists written from a
                // dictionary's keys.
                for (var i = 0; i < itemsPurchasedKeys.Count; i++)
                    town.itemsPurchased.Add((ItemTag)itemsPurchasedKeys[i], itemsPurchasedValues[i]);

                for (var i = 0; i < commodityPriceRandomizationKeys.Count; i++)
                    town.commodityPriceRandomization.Add((ItemTag)commodityPriceRandomizationKeys[i],
                        commodityPriceRandomizationValues[i]);

                town.hasBeenDestroyedByIgnoringDQ = hasBeenDestroyedByIgnoringDQ;
            }

            public override void SetBaseLocationRow(Location location)
            {
                // Mirror of SetBaseLocation in the other direction. Both methods must cover the
                // same fields with the same conversions, or a save and load changes the town.
                base.SetBaseLocationRow(location);

                var town = location as Town;
                theme = (int)town.theme;

                foreach (var building in town.buildingTypes) buildingTypes.Add((int)building);

                reputation = town.reputation;
                playerOwnedPlots = town.playerOwnedPlots;
                playerOwnedBuildings = town.playerOwnedBuildings;
                wanted = town.wanted;
                currentPopulation = town.currentPopulation;
                economy = town.economy;
                unrest = town.unrest;
                buildingSlots = town.buildingSlots;
                walled = town.walled;
                military = town.military;
                guardPoolMax = town.guardPoolMax;
                timesDefended = town.timesDefended;

                foreach (var i in town.imports) imports.Add((int)i);
                foreach (var e in town.exports) exports.Add((int)e);
                // Trade sources are saved as IDs here and turned back into objects in
                // FillReference, not in SetBaseLocation.
                tradeSources.ToID(town.tradeSources);

                economyState = (int)town.economyState;

                // Each key and its value are appended in the same iteration so their indices line
                // up for the restore loop.
                foreach (var key in town.itemsPurchased.Keys)
                {
                    itemsPurchasedKeys.Add((int)key);
                    itemsPurchasedValues.Add(town.itemsPurchased[key]);
                }

                foreach (var key in town.commodityPriceRandomization.Keys)
                {
                    commodityPriceRandomizationKeys.Add((int)key);
                    commodityPriceRandomizationValues.Add(town.commodityPriceRandomization[key]);
                }

                hasBeenDestroyedByIgnoringDQ = town.hasBeenDestroyedByIgnoringDQ;
            }
        }

        /// <summary>
        /// Used by Extract to create a blank town, which SetBaseLocation and FillReference then
        /// fill in.
        /// </summary>
        [ForSerializationOnly]
        private Town()
        {
        }

        /// <summary>
        /// Writes this town and, recursively, every object it references into rows, and returns
        /// this town's row ID.
        /// </summary>
        public override ulong CreateDataRow()
        {
            // Towns reference each other through road and water connections, so serialization
            // reaches the same town more than once. Returning the existing ID avoids a duplicate
            // row and stops endless recursion around those cycles.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new TownDataRow();
            // The row is saved before any child row is created, so a connected town that refers
            // back to this one while it is being serialized finds it already visited instead of
            // starting a second row.
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseLocationRow(this);

            foreach (var x in households) row.householdsIDs.Add(x.CreateDataRow());
            foreach (var x in npcs) row.npcsIDs.Add(x.CreateDataRow());
            foreach (var x in unsafeHexes) row.unsafeHexesIDs.Add(x.CreateDataRow());
            foreach (var x in graveyard) row.graveyardIDs.Add(x.CreateDataRow());
            foreach (var x in armies) row.armiesIDs.Add(x.CreateDataRow());
            foreach (var x in townsConnectedByRoads) row.townsConnectedByRoadsIDs.Add(x.CreateDataRow());
            foreach (var x in townsConnectedByWater) row.townsConnectedByWaterIDs.Add(x.CreateDataRow());
            foreach (var x in guardsOnDefense) row.guardsOnDefenseIDs.Add(x.CreateDataRow());

            row.questStateSourcesIDs.ToID(questStateSources);
            
            // A missing reference is stored as ID 0.
            row.raceID = race?.CreateDataRow() ?? 0;
            row.townQuestSourcesID = townQuestSources?.CreateDataRow() ?? 0;
            row.guardOnGateDutyID = guardOnGateDuty?.CreateDataRow() ?? 0;
            row.calendarID = calendar?.CreateDataRow() ?? 0;
            row.lastAnnualRefreshedID = lastAnnualRefreshed?.CreateDataRow() ?? 0;

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            // Second pass of loading. It runs after the rows have been extracted, so GetById can
            // resolve IDs of objects regardless of the order in which they were read.
            base.FillReference(row);

            var tRow = (TownDataRow)row;

            // Each as-cast yields null if the ID resolves to an object of another type, and that
            // null is added to the list as it is.
            foreach (var objID in tRow.householdsIDs)
                households.Add(GameSaveSystem.GetById(objID) as Household);
            foreach (var objID in tRow.npcsIDs)
                npcs.Add(GameSaveSystem.GetById(objID) as Character);
            foreach (var objID in tRow.unsafeHexesIDs)
                unsafeHexes.Add(GameSaveSystem.GetById(objID) as Location);
            foreach (var objID in tRow.graveyardIDs)
                graveyard.Add(GameSaveSystem.GetById(objID) as OldBody);
            foreach (var objID in tRow.armiesIDs)
                armies.Add(GameSaveSystem.GetById(objID) as Army);
            foreach (var objID in tRow.townsConnectedByRoadsIDs)
                townsConnectedByRoads.Add(GameSaveSystem.GetById(objID) as Town);
            foreach (var objID in tRow.townsConnectedByWaterIDs)
                townsConnectedByWater.Add(GameSaveSystem.GetById(objID) as TownWaterConnection);
            foreach (var objID in tRow.guardsOnDefenseIDs)
                guardsOnDefense.Add(GameSaveSystem.GetById(objID) as Character);

            questStateSources.ToReferencedObject(tRow.questStateSourcesIDs);

            race = GameSaveSystem.GetById(tRow.raceID) as Race;
            townQuestSources = GameSaveSystem.GetById(tRow.townQuestSourcesID) as QuestSourceList;
            guardOnGateDuty = GameSaveSystem.GetById(tRow.guardOnGateDutyID) as Character;
            calendar = GameSaveSystem.GetById(tRow.calendarID) as Calendar;
            lastAnnualRefreshed = GameSaveSystem.GetById(tRow.lastAnnualRefreshedID) as WorldDate;

            tradeSources.ToReferencedObject(tRow.tradeSources);

            // Keeps only building types that can still be instantiated and logs a warning for each
            // type it drops. Without this, later generation would get null back from
            // GetBuildingInstance for the dropped types. For example, a saved list of three types,
            // one of which no longer maps to a building, comes back as a list of two.
            buildingTypes = buildingTypes.Where(x =>
            {
                var instance = Building.GetBuildingInstance(x, false);

                if (instance == null)
                    DLogger.Error(865,
                        $"Town {this} has invalid building type {x}. Skipping this value.",
                        ErrorSeverity.Warning, ProcessTag.save_load);
                return instance != null;
            }).ToList();
        }


        #endregion

        /// <summary>
        /// None selects the default building set in BuildBuildings; any other theme builds exactly
        /// the types in buildingTypes.
        /// </summary>
        public TownThemeType theme;


        public Race race;

        /// <summary>
        /// Building types the town is meant to have. The list drives theme-based generation,
        /// GetBuildingOfBuildingType and InitializeImportsExports whether or not the buildings
        /// exist yet.
        /// </summary>
        public List<BuildingType> buildingTypes = new();
        public List<Household> households = new();
        public List<Character> npcs = new();
        public List<Location> unsafeHexes = new();


        public QuestSourceList townQuestSources = new();

        /// <summary>
        /// Monthly cap on units of each commodity the player can buy here. The cap follows the
        /// current size, so it changes when the population crosses a band. For example, a small
        /// town allows 20 Grain a month.
        /// </summary>
        public readonly Dictionary<TownSize, int> purchaseLimits = new()
        {
            { TownSize.Village, 10 },
            { TownSize.SmallTown, 20 },
            { TownSize.LargeTown, 30 },
            { TownSize.SmallCity, 50 },
            { TownSize.LargeCity, 75 }
        };

        /// <summary>
        /// Item tags that count as commodities. Only these are subject to purchase limits, and
        /// GetCommodityTag uses them to choose which tag receives import and export price
        /// modifiers.
        /// </summary>
        private readonly List<ItemTag> commodityTags = new List<ItemTag>()
        {
            ItemTag.Ale,
            ItemTag.Armor,
            ItemTag.Clothing,
            ItemTag.Food,
            ItemTag.Furniture,
            ItemTag.Grain,
            ItemTag.Herb,
            ItemTag.Jewelry,
            ItemTag.Livestock,
            ItemTag.Metal,
            ItemTag.Paper,
            ItemTag.Potion,
            ItemTag.Spirit,
            ItemTag.Stone,
            ItemTag.Textile,
            ItemTag.Tool,
            ItemTag.Weapon,
            ItemTag.Wine,
            ItemTag.Wood,
            ItemTag.Fish,
            ItemTag.Flower
        };

        /// <summary>
        /// Households with at least one member; a null households list gives an empty list rather
        /// than null.
        /// </summary>
        public List<Household> HouseholdsNonEmpty => households?.Where(x => x.HeadCount > 0).ToList() ?? new List<Household>();

        /// <summary>
        /// Households the player knows that live in a real home; households living on the street
        /// are left out.
        /// </summary>
        public List<Household> HouseholdsKnown => HouseholdsNonEmpty.Where(x => x.isKnown && !(x.home is Street)).ToList();

        public List<Character> Stars => npcs.Where(npc => Game.Instance.player.stars.Contains(npc)).ToList();

        public List<Character> AdultNPCs => npcs.Where(npc => npc.IsAdult).ToList();


        /// <summary>
        /// RecalculateImportsExports replaces both lists with new instances, so read these fields
        /// fresh rather than keeping a reference to an older list.
        /// </summary>
        public List<ItemTag> imports = new();
        public List<ItemTag> exports = new();
        public List<TradeSource> tradeSources = new();

        /// <summary>
        /// Merchant, innkeeper and mayor are looked up by fact on each access. Innkeeper and Mayor
        /// are null when no such job is recorded.
        /// </summary>
        public Merchant Merchant => this.Get<Merchant>(Facts.merchant);

        public Character Innkeeper => this.Get<JobInnkeeper>(Facts.innkeeper)?.Character;

        public Character Mayor => this.Get<JobMayor>(Facts.mayor)?.Character;

        public List<OldBody> graveyard = new();
        public List<Army> armies = new();

        public Calendar calendar = new();

        /// <summary>
        /// Raised by CommitCrime and lowered by 5 per week in UpdateTownStatsOverTime; feeds sneak
        /// difficulty, bounty and jail time.
        /// </summary>
        public float wanted;
        public int currentPopulation;
        /// <summary>
        /// Read by GetPopulationChange, which compares the current population against the oldest
        /// entry at the head of the queue.
        /// </summary>
        public Queue<int> populationHistory = new();

        /// <summary>
        /// Protected so that writes go through SetEconomy, which clamps the value and keeps
        /// economyState and buildingSlots in step with it.
        /// </summary>
        protected float economy;
        public float unrest;

        /// <summary>
        /// Set only from economyState, in UpdateBuildingSlots. Default generation keeps adding
        /// buildings while the count of slot-consuming buildings stays below it.
        /// </summary>
        public int buildingSlots;
        public bool walled;
        /// <summary>
        /// Drifts back toward zero by one point per week in UpdateTownStatsOverTime.
        /// </summary>
        public float reputation;

        /// <summary>
        /// Private so that removal goes through RemoveConnections and CleanUpData, which drop the
        /// link on both ends.
        /// </summary>
        private List<Town> townsConnectedByRoads = new();
        private List<TownWaterConnection> townsConnectedByWater = new();

        private List<Character> guardsOnDefense = new();

        public int playerOwnedPlots;
        public int playerOwnedBuildings;

        public bool hasBeenDestroyedByIgnoringDQ;

        public WorldDate lastAnnualRefreshed;

        private List<QuestSource> questStateSources = new();

        public Character guardOnGateDuty;

        /// <summary>
        /// Worked out from currentPopulation on every read by testing the bands from smallest to
        /// largest; the first band that contains the population wins. A population outside every
        /// band, such as one above the largest, logs a warning and counts as a village.
        /// </summary>
        public TownSize size
        {
            get
            {
                if (Constants.PopulationVillage.Contains(currentPopulation)) return TownSize.Village;
                if (Constants.PopulationSmallTown.Contains(currentPopulation)) return TownSize.SmallTown;
                if (Constants.PopulationLargeTown.Contains(currentPopulation)) return TownSize.LargeTown;
                if (Constants.PopulationSmallCity.Contains(currentPopulation)) return TownSize.SmallCity;
                if (Constants.PopulationLargeCity.Contains(currentPopulation)) return TownSize.LargeCity;

                DLogger.Error(425, "Wasn't able to get a proper town size. Population: " + currentPopulation,
                    ErrorSeverity.Warning, ProcessTag.town);
                return TownSize.Village;
            }
        }

        public string sizeDescription => size.ToSpacedString().ToLower();
        /// <summary>
        /// Base 15 plus a tenth of the wanted level, truncated. A wanted level of 40 gives 15 + 4 =
        /// 19, while a wanted level of 9 adds nothing.
        /// </summary>
        public int SneakDifficulty => BaseSneakDifficulty + (int)(wanted * SneakDifficultyWantedFactor);

        /// <summary>
        /// Protected: read it through GetMilitary, which adds protection effects on the hex, and
        /// lower it through DamageMilitary.
        /// </summary>
        protected float military;
        public int guardPoolMax;
        public int timesDefended;

        public EconomyState economyState;

        /// <summary>
        /// Units bought this month per commodity tag; OnRefreshMonthly replaces it with an empty
        /// dictionary.
        /// </summary>
        public Dictionary<ItemTag, int> itemsPurchased = new();

        /// <summary>
        /// Cached price roll of between -15 and 15 per tag from GetPriceRandomization. It is saved
        /// with the town and discarded at each monthly refresh.
        /// </summary>
        private Dictionary<ItemTag, float> commodityPriceRandomization = new();

        public int Esteem => Game.Instance.player.GetTownRegardInfo(this).regardPositive;
        
        [DesignAttribute] public int BasePlotCost = 5000;
        [DesignAttribute] public int PlotCostIncreasePerPlotOwned = 1000;
        [DesignAttribute] public int LandClaimCost;
        
        [DesignAttribute]
        private int BaseSneakDifficulty = 15;

        [DesignAttribute]
        private float SneakDifficultyWantedFactor = .1f;

        [DesignAttribute]
        public int ClimbWallDifficulty = 20;

        /// <summary>
        /// Yearly growth rate, passed through ToPercent in HandlePopulationGrowth.
        /// </summary>
        [DesignAttribute]
        private float basePopulationGrowth = .75f;

        #region Map Generation

        //Satisfy hierarchies and stuff.
        public Town(System.Random random, string _name, int _mapx, int _mapy, LocationType _type) : base(_name, _mapx,
            _mapy, _type)
        {
            // Init runs first, and type is then set to Town whatever _type was passed to the base
            // constructor.
            Init(random);
            type = LocationType.Town;
        }

        private void Init(System.Random random)
        {
            townsConnectedByRoads = new List<Town>();

            // Walls are a coin flip at generation; a town without them can still gain walls on the
            // player's first visit.
            walled = utility.Choose(random, new[] { true, false });
            reputation = 0;
            isOutside = true;
            isTown = true;
            unrest = 5;
            // Military is rolled between 10 and 100 in steps of 5.
            military = utility.RandomRange(random, 10, 100, 5);

            populationHistory = new Queue<int>();

            currentPopulation = (int)Constants.PopulationVillage.GetMidpoint();

            calendar = Calendar.CreateCommonCalendar();

            // One random population is rolled inside each of the five size bands, then a weighted
            // choice picks one of them, which fixes the town's starting size.
            var sizes = new List<int>()
            {
                Constants.PopulationVillage.GetRandomInt(random), Constants.PopulationSmallTown.GetRandomInt(random),
                Constants.PopulationLargeTown.GetRandomInt(random),
                Constants.PopulationSmallCity.GetRandomInt(random), Constants.PopulationLargeCity.GetRandomInt(random)
            };
            var townSize = sizes.ChooseWeighted();
            currentPopulation = townSize;
            // Uses SetEconomy rather than a direct write, so economyState and buildingSlots are
            // set from the start.
            SetEconomy(utility.RandomRange(random, 5, 95));

            // The field initializer leaves the list empty, so a newly generated town receives the
            // default state source here.
            if (questStateSources == null || questStateSources.Count == 0) InitializeQuestStateSources();
        }

        /// <summary>
        /// Replaces any existing state sources with a single default one; UpdateQuestSourceState
        /// later picks from this list.
        /// </summary>
        public void InitializeQuestStateSources()
        {
            questStateSources = new List<QuestSource>();

            var standardSource = QuestSource.Create(QuestSourceType.TownDefaultState);
            questStateSources.Add(standardSource);
        }

        /// <summary>
        /// Sets up text-generation contexts for each building that has a shop inventory, awaiting
        /// each in turn so they run one after another.
        /// </summary>
        public async Task InitializeContextChain(Context parentContext)
        {
            foreach (var building in Buildings)
                if (building.Has<Inventory>(Facts.shopInventory))
                    await building.Get<Inventory>(Facts.shopInventory).InitializeContextChain(parentContext);
        }


        public void GenerateTownPostMap(System.Random random)
        {
            // Both refresh timestamps start at the current time, so later refresh checks measure
            // from generation.
            lastAnnualRefreshed = Game.Instance.Now;
            lastRefreshed = Game.Instance.Now;

            // Adds a random selection of local holidays to the calendar, then processes the
            // calendar.
            var holidays = Calendar.LocalHolidays();

            calendar.Add(holidays.Take(random));

            calendar.Process();
        }

        public void FinalSetup()
        {
            // NPC setup is skipped while the town has no buildings fact.
            if (!this.Have<Building>(Facts.buildings)) return;
            foreach (var npc in npcs) npc.FinalSetup();
        }

        #endregion


        #region Menu Options

        /// <summary>
        /// Rebuilds the town's main menu: the stats panel, quest options, one entry per visitable
        /// building that is not a home, houses, the tower option and the leave options.
        /// </summary>
        protected override void RefreshStartMenu(object payload = null)
        {
            Game.Instance.CheckTutorial(Tutorial.Town);

            DisplayLocationStats();
            AddQuestMenuOptions(); // Always first menu option for town main menu. 

            // Works on a snapshot of the building list, so the loop is not disturbed if the list
            // changes while the menu is being built.
            var buildingsCopy = new List<Building>(Buildings);

            // Homes are left out here because they are reached through the Houses submenu; a
            // closed building still gets an entry, with the result of IsClosed passed along.
            foreach (var building in buildingsCopy.Where(x => x.canVisit && !(x is Home)))
                Menu.MenuAdd(building.menuPrompt, building.GetToolTip(), "ENTERBUILDING", MenuOptionEnterBuilding,
                    !building.IsClosed(), building);

            Menu.MenuAdd("Houses", "Visit homeowners", MenuOptionShowHouses, CanShowHousesMenu());

            Menu.AddDivider();

            Menu.AddOptionTowerNearby();

            // A walled town offers a stealth route as well as the gate; an unwalled town has only
            // the plain leave option.
            if (walled)
            {
                Menu.MenuAdd("Sneak Out", "Attempt to leave the town by other means.", MenuOptionSneakIn);
                Menu.MenuAdd(Tag.Highlight("Leave"), "Exit through the gate.", MenuOptionExitTown);
            }
            else
            {
                Menu.MenuAdd(Tag.Highlight("Leave"), "Exit the town.", "EXITTOWN", MenuOptionExitTown);
            }

            // Registers exiting the town as the callback for leaving this menu.
            Menu.RegisterMenuLeaveCallback(MenuOptionExitTown);
            
            Game.Instance.CheckTutorial(Tutorial.OutsideTown);
        }


        /// <summary>
        /// The payload is the Building attached when the menu entry was added; any other payload is
        /// logged and ignored.
        /// </summary>
        public void MenuOptionEnterBuilding(object payload)
        {
            var b = payload as Building;
            if (b == null)
            {
                DLogger.Error(53, "Received a payload that was not a building at MenuOptionEnterBuilding.",
                    ProcessTag.menu);
                return;
            }

            Game.Instance.TravelTo(b, false, true);
        }

        /// <summary>
        /// Rival NPCs are counted separately because they qualify through their home's visibility,
        /// not through being known. The menu is offered if any ordinary NPC is known to the player
        /// or any rival's home can be visited.
        /// </summary>
        public bool CanShowHousesMenu()
        {
            var rivalCharacters = new List<Character>();
            var commonCharacters = new List<Character>();

            foreach (var npc in npcs)
            {
                if (RivalLegacyManager.IsCharacterRival(npc.characterId))
                    rivalCharacters.Add(npc);
                else
                    commonCharacters.Add(npc);
            }

            return commonCharacters.Any(x => x.KnownByPlayer) || rivalCharacters.Any(x => x.Home.canVisit);
        }
        
        public void MenuOptionShowHouses(object payload)
        {
            // BuildHomeIfNeeded runs first, so that known NPCs without a home get one before the
            // list is built.
            Menu.SetSubMenu(MenuOptionShowHouses);
            BuildHomeIfNeeded(npcs);
            // Lists only occupied homes, sorted by the first resident's last name. A home with any
            // rival resident appears only if it can be visited; every other occupied home always
            // appears.
            foreach (var h in GetBuildingsByType<Home>().Where(h => h.residents.Count > 0).OrderBy(h => h.residents.First().LastName))
            {
                if (!h.residents.Any(resident => RivalLegacyManager.IsCharacterRival(resident.characterId)))
                {
                    Menu.SubMenuAdd(h.residents.First().LastName, h.GetToolTip(), MenuOptionGoToHome, true, h);
                }
                else if (h.canVisit)
                {
                    Menu.SubMenuAdd(h.residents.First().LastName, h.GetToolTip(), MenuOptionGoToHome, true, h);
                }
            }
        }

        private void MenuOptionGoToHome(object payload)
        {
            MenuOptionEnterBuilding(payload);
        }
        
        public void MenuOptionGoToStreets(object payload)
        {
            MenuOptionEnterBuilding(payload);
        }

        public void MenuOptionExitTown(object payload = null)
        {
            Game.Instance.TravelToParentLocation();
        }

        /// <summary>
        /// Shows the citizen table and clears old rows, then adds one row per known household with
        /// a real home, in descending order of last name.
        /// </summary>
        public void MenuOptionShowCitizenTableHome()
        {
            Messenger.Broadcast(Events.ShowCitizenTable);
            Messenger.Broadcast(Events.ClearCitizenData);

            foreach (var household in HouseholdsNonEmpty.Where(x => x.isKnown)
                         .OrderByDescending(x => x.lastname))
                if (!(household.home is Street))
                    Messenger<CitizenData>.Broadcast(Events.AddCitizenRow,
                        new CitizenData("", household.lastname, "", "", household));
        }


        /// <summary>
        /// Submenu for leaving a walled town by stealth. Both tooltips are built with entering set
        /// to false, so they describe leaving.
        /// </summary>
        private void MenuOptionSneakIn(object payload = null)
        {
            Menu.SetSubMenu(MenuOptionSneakIn);
            Menu.SubMenuAdd("Front Gate", SneakTooltip(false), MenuOptionSneakOut);
            Menu.SubMenuAdd("Climb Over Wall", ClimbTooltip(false), ClimbIn);
        }

        /// <summary>
        /// Starts the gate route: the card skill check does the roll and hands it to
        /// CompleteSneakOut.
        /// </summary>
        private void MenuOptionSneakOut(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Stealth, SneakDifficulty, CompleteSneakOut);
        }

        /// <summary>
        /// Scores the card's roll against the current SneakDifficulty, then queues a result card
        /// whose close callback receives the result as its payload.
        /// </summary>
        private void CompleteSneakOut(int roll)
        {
            var result = Game.Instance.player.SkillCheck(Stat.Stealth, SneakDifficulty, 0, roll);

            var choice = "Success!";

            if (result.Fail) choice = "Fail";

            EventCardManager.QueueEventCard(new EventCardData(choice, "stealth", "", EventCardAction.None, skillCheckResult: true,
                resultRight: result.resultString, totalRight: result.total.ToString(), resultLeft: result.resultLabels,
                difficulty: result.DisplayDifficulty)
                {
                    onClose = SneakOutFinal, payload = result
                }
            );
        }

        /// <summary>
        /// Success leaves the town. Failure is recorded as theft, which adds 20 to wanted, and
        /// starts a guard encounter.
        /// </summary>
        private void SneakOutFinal(object payload = null)
        {
            if (((SkillTestResult)payload).Success)
            {
                MenuOptionExitTown();
                return;
            }

            CommitCrime(Crime.Theft);
            Game.Instance.RunEncounter(new EncounterGuards(this));
        }

        private void ClimbIn(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Climb, ClimbWallDifficulty, CompleteClimb);
        }

        /// <summary>
        /// At night the check gets a value of 4 in its modifier slot, matching the 'Cover of
        /// Darkness' line in ClimbTooltip.
        /// </summary>
        private void CompleteClimb(int roll)
        {
            var penalty = 0;

            if (!Game.Instance.Now.IsSunUp())
                penalty = 4;

            var result = Game.Instance.player.SkillCheck(Stat.Climb, ClimbWallDifficulty, penalty, roll);

            var choice = "Success!";

            if (result.Fail) choice = "Fail";

            EventCardManager.QueueEventCard(new EventCardData(choice, "climb", "", EventCardAction.None, skillCheckResult: true,
                resultRight: result.resultString, totalRight: result.total.ToString(), resultLeft: result.resultLabels,
                difficulty: result.DisplayDifficulty)
                {
                    onClose = ClimbFinal, payload = result
                }
            );
        }

        /// <summary>
        /// Same outcome as SneakOutFinal but tested on Fail instead of Success: a failed climb is
        /// recorded as theft and starts a guard encounter, and anything else exits the town.
        /// </summary>
        private void ClimbFinal(object payload = null)
        {
            if (((SkillTestResult)payload).Fail)
            {
                CommitCrime(Crime.Theft);
                Game.Instance.RunEncounter(new EncounterGuards(this));
                return;
            }

            MenuOptionExitTown();
        }

        #endregion

        #region Population/Military

        /// <summary>
        /// Change since the oldest sample in populationHistory, because Peek reads the head of the
        /// queue; zero when there is no history.
        /// </summary>
        public int GetPopulationChange()
        {
            if (populationHistory.Count == 0) return 0;

            return currentPopulation - populationHistory.Peek();
        }

        /// <summary>
        /// Removes people from the population count and kills a matching share of the named NPCs.
        /// The share is npcs.Count times people divided by currentPopulation, truncated. Losing 100
        /// of 1000 people with 50 named NPCs kills 5 of them, each lowering the count by one; the
        /// other 95 come off the count directly, leaving 900.
        /// </summary>
        public void LosePopulation(int people, WorldDate date, string reason, bool destroyTownIfAllDead = true)
        {
            if (currentPopulation <= 0)
                //already dead
                return;

            // Using this to calculate how many named NPCs should be destroyed so that there are ~100 for each City/5 for each Village.
            var loseRatio = (float)people / currentPopulation;
            var peopleToLose = (int)(npcs.Count * loseRatio);

            // Each named death takes an NPC from the list with npcs.Take() and lowers the count by
            // one.
            for (var ctr = 0; ctr < peopleToLose; ctr++)
            {
                //Take 1 person and get rid of them.
                npcs.Take().Die(date, reason);
                currentPopulation--;
            }

            //Take the rest out via populationCount.
            currentPopulation -= (people - peopleToLose);

            // Losing more people than live here leaves the count at zero rather than negative.
            if (currentPopulation < 0) currentPopulation = 0;

            //if no one is alive after, destroy the town.
            if (destroyTownIfAllDead && currentPopulation <= 0) DestroyTown();
        }

        /// <summary>
        /// Every NPC dies and the count is set to zero, but unlike LosePopulation this does not
        /// destroy the town.
        /// </summary>
        public void KillAllCitizens(WorldDate timeOfDeath, string causeOfDeath)
        {
            foreach (var npc in npcs)
            {
                npc.Die(timeOfDeath, causeOfDeath);
            }

            currentPopulation = 0;
        }

        /// <summary>Returns the military plus the protection of protective effects in the hex.</summary>
        public float GetMilitary()
        {
            var workMilitary = military;

            // Reads the map effects from the world's entry for this town's position, so the town
            // must still be registered in locationDictionary.
            var effectsAtLocation = World.locationDictionary[this.Position].mapEffects;

            var protectionBubbles = effectsAtLocation.OfType<MapEffectProtection>();

            foreach (var bubble in protectionBubbles)
            {
                workMilitary += bubble.GetProtectionAmount();
            }

            return workMilitary;
        }

        /// <summary>Damages protective bubbles first before affecting military if the amount is higher than the bubble barrier.</summary>
        public void DamageMilitary(float damage)
        {
            // The list is a local copy; removing a broken bubble from it only stops that bubble
            // from taking more damage in this loop.
            var protectionBubbles = World.locationDictionary[this.Position].mapEffects.OfType<MapEffectProtection>().ToList();

            // damage bubbles until all gone or remaining damage completely absorbed
            for (var i = protectionBubbles.Count - 1; i >= 0; i--)
            {
                // DamageBarrier returns the damage its barrier did not absorb. For example, 30
                // damage against a bubble that takes 20 leaves 10 for the next bubble or, when
                // none remain, for military.
                damage = protectionBubbles[i].DamageBarrier(damage);

                if (protectionBubbles[i].IsBroken())
                {
                    protectionBubbles.RemoveAt(i);
                }

                if (damage <= 0) break;
            }

            // Military cannot drop below zero.
            military = Math.Max(military - damage, 0);
        }
        #endregion

        #region Economy

        public float GetEconomy()
        {
            return economy;
        }

        /// <summary>
        /// Clamps the value to the span from the bottom of the Destitute range to the top of the
        /// Booming range, then updates state and slots. The state must be recalculated first
        /// because UpdateBuildingSlots switches on it.
        /// </summary>
        public void SetEconomy(float value)
        {
            economy = Math.Clamp(value, Economy.DestituteRange.min, Economy.BoomingRange.max);
            CalculateEconomyState();
            UpdateBuildingSlots();
        }

        public void AdjustEconomy(float value)
        {
            SetEconomy(economy + value);
        }

        /// <summary>
        /// Creates an instance of each listed building type only to read what it produces and
        /// needs, so imports and exports are known before any buildings are built.
        /// </summary>
        public void InitializeImportsExports()
        {
            List<Building> allBuildings = new List<Building>();

            foreach (var buildingType in buildingTypes)
            {
                var b = Building.GetBuildingInstance(buildingType, true);
                allBuildings.Add(b);
            }

            RecalculateImportsExports(allBuildings);
        }

        /// <summary>
        /// Returns the first of the item's tags, in the item's own order, that is a commodity; an
        /// item with none gets ItemTag.None.
        /// </summary>
        public ItemTag GetCommodityTag(List<ItemTag> tags)
        {
            foreach (var tag in tags)
            {
                if (commodityTags.Contains(tag))
                {
                    return tag;
                }
            }

            return ItemTag.None;
        }

        /// <summary>
        /// Only commodities are limited, and a tag not bought this month is not at its limit.
        /// Otherwise the count is compared with the size's cap: 30 Grain bought in a large town,
        /// whose cap is 30, is at the limit.
        /// </summary>
        public bool IsAtPurchaseLimit(ItemTag tag)
        {
            if (!commodityTags.Contains(tag))
            {
                return false;
            }

            if (!itemsPurchased.ContainsKey(tag))
            {
                return false;
            }

            return itemsPurchased[tag] >= purchaseLimits[size];
        }

        /// <summary>
        /// Remaining monthly allowance: int.MaxValue for non-commodities, the full cap if nothing
        /// has been bought, and otherwise cap minus bought. A small town with 12 Wood bought
        /// returns 20 - 12 = 8. If the town has since fallen into a smaller band, the result can be
        /// negative.
        /// </summary>
        public int GetAmountPurchasable(ItemTag tag)
        {
            if (!commodityTags.Contains(tag))
            {
                return int.MaxValue;
            }
            
            if (!itemsPurchased.ContainsKey(tag))
            {
                return purchaseLimits[size];
            }

            return purchaseLimits[size] - itemsPurchased[tag];
        }

        /// <summary>
        /// Exports are everything any building produces. Imports are needs that no local building
        /// produces, so a good that is both needed and produced counts only as an export. Both
        /// lists are deduplicated.
        /// </summary>
        public void RecalculateImportsExports(List<Building> buildings)
        {
            imports = new List<ItemTag>();
            exports = new List<ItemTag>();

            foreach (var building in buildings)
            foreach (var x in building.produces)
                exports.AddIfDistinct(x);

            foreach (var building in buildings)
            foreach (var x in building.needs)
                if (!exports.Contains(x))
                    imports.AddIfDistinct(x);
        }


        /// <summary>
        /// Display text for the stored economyState; it does not recalculate the state.
        /// </summary>
        public string CurrentEconomyStateDescription()
        {
            switch (economyState)
            {
                case EconomyState.Average:
                    return "Average";
                case EconomyState.Booming:
                    return "Booming";
                case EconomyState.Destitute:
                    return "Destitute";
                case EconomyState.Poor:
                    return "Poor";
                case EconomyState.Prosperous:
                    return "Prosperous";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Assigns and returns the state whose range contains economy, testing from Destitute
        /// upward. If no range matches, the previous state is kept and a warning is logged.
        /// </summary>
        public EconomyState CalculateEconomyState()
        {
            if (Economy.DestituteRange.Contains(economy))
                return economyState = EconomyState.Destitute;
            if (Economy.PoorRange.Contains(economy))
                return economyState = EconomyState.Poor;
            if (Economy.AverageRange.Contains(economy))
                return economyState = EconomyState.Average;
            if (Economy.ProsperousRange.Contains(economy))
                return economyState = EconomyState.Prosperous;
            if (Economy.BoomingRange.Contains(economy))
                return economyState = EconomyState.Booming;

            DLogger.Error(54, "Town economy state was not able to be recalculated", ErrorSeverity.Warning,
                ProcessTag.town);
            return economyState;
        }

        /// <summary>
        /// An unrecognised state falls back to a range of 0 to 100.
        /// </summary>
        public Range GetRangeForEconomyState(EconomyState state)
        {
            switch (state)
            {
                case EconomyState.Destitute:
                    return Economy.DestituteRange;
                case EconomyState.Poor:
                    return Economy.PoorRange;
                case EconomyState.Average:
                    return Economy.AverageRange;
                case EconomyState.Prosperous:
                    return Economy.ProsperousRange;
                case EconomyState.Booming:
                    return Economy.BoomingRange;
                default:
                    return new Range(0, 100);
            }
        }

        /// <summary>
        /// A flat toll of 5, the same for every town.
        /// </summary>
        public int GateToll() => 5;

        /// <summary>
        /// An exported good gets a -25 modifier; an imported good gets +25, but only when its trade
        /// source cannot be reached. The return value is the modifier that was added, or 0 when
        /// none was.
        /// </summary>
        public float AddImportExportModifiers(ItemTag tag, List<PriceModifier> list)
        {
            if (exports.Contains(tag))
            {
                list.Add(new PriceModifier(-25f, $"Imports {tag}"));
                return -25f;
            }

            if (imports.Contains(tag) && !SourceIsAccessible(tag))
            {
                list.Add(new PriceModifier(25f, $"Exports {tag}"));
                return 25f;
            }

            return 0;
        }

        public float GetEventPriceModifier(ItemTag tag)
        {
            return 0;
        }

        /// <summary>
        /// Rolled once per tag, between -15 and 15, and then cached, so repeated price checks agree
        /// until OnRefreshMonthly discards the cache.
        /// </summary>
        public float GetPriceRandomization(ItemTag tag)
        {
            if (commodityPriceRandomization.TryGetValue(tag, out var randomization))
            {
                return randomization;
            }

            randomization =
                utility.RandomRange(-15f, 15f);
            commodityPriceRandomization.Add(tag, randomization);

            return randomization;
        }

        /// <summary>
        /// Steps of 0.05 for every ten points of economy, centred on 50. Economy 73 gives (int)7.3
        /// - 5 = 2, so 0.1; economy 25 gives 2 - 5 = -3, so -0.15. Returns 0 when the feature
        /// toggle is off.
        /// </summary>
        public float GetEconomyModifier()
        {
            if (Constants.FeatureToggles.EconomyModifiers)
            {
                var stateModifierStep = (int)(economy / 10) - 5;
                return 0.05f * stateModifierStep;
            }

            return 0;
        }

        /// <summary>
        /// Adds nothing when the toggle is off. When it is on, the economy modifier is added even
        /// if it is 0, and an item also gets import, export and event modifiers for its commodity
        /// tag.
        /// </summary>
        public void AddRelevantPurchaseModifiers(List<PriceModifier> list, ItemOrService itemOrService)
        {
            if (!Constants.FeatureToggles.EconomyModifiers) return;

            var economyModifier = GetEconomyModifier();

            list.Add(new PriceModifier(economyModifier, "Economy Modifier"));

            // The property pattern matches only when the payload is an Item; services get the
            // economy modifier alone.
            if (itemOrService is ItemOrService { payload: Item newItem })
            {
                var tag = GetCommodityTag(newItem.GetItemTags());

                AddImportExportModifiers(tag, list);

                var eventModifier = GetEventPriceModifier(tag);

                if (eventModifier != 0)
                {
                    list.Add(new PriceModifier(eventModifier, "Event Modifier"));
                }
            }
        }

        /// <summary>
        /// Builds the purchase modifiers into a separate list and negates each one, so selling
        /// mirrors buying. A +0.1 economy modifier on purchases becomes -0.1, and an export's -25
        /// becomes +25.
        /// </summary>
        public void AddRelevantSellModifiers(List<PriceModifier> list, ItemOrService itemOrService)
        {
            var tempList = new List<PriceModifier>();
            AddRelevantPurchaseModifiers(tempList, itemOrService);

            foreach (var item in tempList)
            {
                item.value *= -1;
            }
            
            list.AddRange(tempList);
        }

        /// <summary>
        /// Uses the first trade source registered for the tag; when none exists, an error is logged
        /// and the source counts as unreachable.
        /// </summary>
        public bool SourceIsAccessible(ItemTag tag)
        {
            var ts = tradeSources.FirstOrDefault(x => x.tag == tag);
            return SourceIsAccessible(ts, tag);
        }
        
        public bool SourceIsAccessible(TradeSource source, ItemTag tag)
        {
            if (source == null)
            {
                DLogger.Error(853, $"Couldn't find TradeSource for tag {tag.ToSpacedString()}", ProcessTag.town);
                return false;
            }
            
            // A local source is reachable. A remote source counts as blocked while its town holds
            // a TradeSourceBlock fact, which is logged.
            if (!source.isLocal && source.town.Has<TradeSourceBlock>(Facts.tradeSourceBlock).AndNot(null))
            {
                DLogger.Log($"Could not source item {source.tag.ToSpacedString()} from town {this} as the source is blocked",
                    ProcessTag.town);
                return false;
            }

            return true;
        }

        #endregion




        /// <summary>
        /// Adds ten new Home instances for each step of the size enum's numeric value to whatever
        /// the base returns, whatever categories were asked for. These homes are new objects, not
        /// homes the town has built.
        /// </summary>
        public override List<Building> GetBuildingsOfType(params BuildingCategory[] types)
        {
            var buildingList = base.GetBuildingsOfType(types);

            var homeCount = (int)this.size * 10;
            for (var i = 0; i < homeCount; i++)
            {
                buildingList.Add(new Home());
            }

            return buildingList;
        }

        #region Building Management

        /// <summary> Checks if the given building type has been added to the town. </summary>
        public bool IsBuildingPresent(BuildingType type)
        {
            return buildingTypes.Contains(type);
        }

        ///<summary>Returns the building of the type given, if the town has been visited already, or one is supposed to ba added to the location.</summary>
        public Building GetBuildingOfBuildingType(BuildingType type)
        {
            Building building = null;

            if (this.Have<Building>(Facts.buildings))
            {
                building = Buildings.FirstOrDefault(x => x.buildingType == type);

                if (building != null) return building;
            }

            if (IsBuildingPresent(type))
            {
                building = Building.GetBuildingInstance(type, false);
                ForceBuildBuilding(building, this);
            }

            return building;
        }

        ///<summary>
        ///Returns the first building of the type given at which the given person is assigned living. This is exactly 
        ///equivalent to GetBuildingOfBuildingType for all buildings, except houses (where it tries to determine which 
        ///house the given person is in.
        ///</summary>
        public Building GetBuildingAtWhichPersonIsLocated(Character c, BuildingType type)
        {
            // Makes sure the character has a home first, so that the home search below can find
            // them.
            BuildHomeIfNeeded(c);

            foreach (var b in Buildings)
                if (type == b.buildingType)
                {
                    if (b is Home home && !(home is Street))
                    {
                        // For homes, returns only the home where this character lives; other
                        // building types (the street, open to all) match on type alone.
                        if (!home.residents.ContainsNone(c)) return b;
                    }
                    else
                        return b;
                }

            return null;
        }

        ///<summary>
        ///Returns a list of all the buildings that are houses for this town.</summary>
        public List<Home> Homes => GetBuildingsByType<Home>();

        /// <summary>
        /// Reuses the town's building of type T or force-builds one, then marks it indestructible
        /// and exempt from minimum requirements, whether it is new or existing.
        /// </summary>
        public Building SetUpQuestBuilding<T>() where T : Building, new()
        {
            var newBuilding = (Building)GetBuildingByType<T>();

            if (newBuilding == null)
            {
                newBuilding = new T();

                ForceBuildBuilding(newBuilding, this);
            }

            newBuilding.indestructible = true;
            newBuilding.ignoreMinimumRequirements = true;

            return newBuilding;
        }

        /// <summary>
        /// Moves the household out of any current home and into the first home with no tenants that
        /// is not a street. When no such home is free, it builds a new house for them.
        /// </summary>
        public void FindHouse(System.Random random, Household household)
        {
            if (household.home != null)
            {
                household.home.MoveOut(household);
            }

            var homeList = GetBuildingsByType<Home>().Where(x => x.tenants.Count == 0 && !(x is Street)).ToList();

            if (homeList.Count > 0)
                homeList[0].MoveIn(random, household);
            else
                BuildHouse(random, household);
        }

        /// <summary>
        /// New houses belong to the town centre and rent for 50; the household moves in after the
        /// build attempt.
        /// </summary>
        public Home BuildHouse(System.Random random, Household household)
        {
            var h = new Home();
            h.ownerBuilding = GetBuildingByType<TownCenter>();
            h.rent = 50;
            AttemptBuildBuilding(h, this);
            h.MoveIn(random, household);
            return h;
        }

        public void BuildHomeIfNeeded(Character c)
        {
            BuildHomeIfNeeded(new List<Character> { c });
        }

        /// <summary>
        /// Acts only on NPCs whose hometown is this town, who are known to the player and who live
        /// in no home; the homes list is read once, before the loop. A failed build leaves that
        /// person without a home until a later call tries again.
        /// </summary>
        public void BuildHomeIfNeeded(List<Character> people)
        {
            var homes = Homes;
            var peopleNeedingHomes = people.Where(x => x.Hometown == this && x.KnownByPlayer && homes.None(h => h.residents.Contains(x))).ToList();

            foreach (var p in peopleNeedingHomes)
            {
                var h = new Home { ownerBuilding = GetBuildingByType<TownCenter>() };
                if (AttemptBuildBuilding(h, this))
                {
                    h.residents.AddIfDistinct(p);
                    // The home is named after its resident, so a resident with the last name Ash
                    // gets "Ash Home".
                    h.name = p.LastName + " Home";
                }
            }
        }

        /// <summary>
        /// Runs the requirement test, the one-per-town test and the placement test in order and
        /// stops at the first failure. When the spot found belongs to another location, the build
        /// is handed to that location and its result returned. SetBuildingTown runs only for
        /// buildings placed in this town itself.
        /// </summary>
        public override bool AttemptBuildBuilding(Building b, Town town = null)
        {
            if (!b.RequirementsMet(this))
            {
                return false;
            }

            // Test 1: Min Test
            if (b.onlyOnePerTown && BuildingAlreadyExists(b.GetType()))
            {
                DLogger.Log($"Could not build {b} because one already exists", ProcessTag.building);
                return false;
            }

            // Test 2: Slot Test
            var location = FindBuildingSpot(b);
            if (location == null)
            {
                DLogger.Log($"Could not build {b} because a suitable location couldn't be found", ProcessTag.building);
                return false;
            }

            // Test 3: Would break
            if (location == this)
            {
                BuildBuilding(b, town);
            }
            else
            {
                return location.AttemptBuildBuilding(b, town);
            }
            
            SetBuildingTown(b);
            return true;
        }

        /// <summary>
        /// Skips the tests in AttemptBuildBuilding, but still ties the building to this town and
        /// refreshes imports and exports.
        /// </summary>
        public override Building ForceBuildBuilding(Building newBuilding, Town town)
        {
            base.ForceBuildBuilding(newBuilding, town);

            SetBuildingTown(newBuilding);

            return newBuilding;
        }

        [ForBackwardsCompatabilityWith(0, 2, 104, "Feb 28, 2024")]
        public void EnsureRivalTownHasConclave()
        {
            // Migrate any towns that have a rival legacy but were generated before we added the conclave to the list.
            
            var rivalCharacterIds = RivalLegacyManager.GetAllRivalLegacies().Select(x => x.characterId);

            List<Character> rivalCharacters = new List<Character>();

            foreach (var id in rivalCharacterIds)
            {
                var c = NPCs.Characters.GetCharacterById(id);
                rivalCharacters.Add(c);
            }
                    
            // Nothing to do unless one of the rival legacy characters has this town as their
            // hometown.
            if (rivalCharacters.None(x => x.Hometown == this)) return;
            
            // Adding the type keeps a conclave in the plan for towns whose buildings are generated
            // later.
            if (!buildingTypes.Contains(BuildingType.Conclave))
            {
                buildingTypes.Add(BuildingType.Conclave);
            }
            
            // Towns that already have buildings only need the conclave itself, and only if they
            // have none yet.
            if (Buildings != null && Buildings.Count > 0 && !this.HasBuilding<Conclave>())
            {
                ForceBuildBuilding(new Conclave(), this);
            }
            
        }

        /// <summary>
        /// Both build paths pass through here, which keeps imports and exports in step with the
        /// current building list.
        /// </summary>
        public void SetBuildingTown(Building b)
        {
            b.town = this;
            RecalculateImportsExports(Buildings);
        }

        #endregion

        #region Generic Stuff

        /// <summary>
        /// Maps economyState to the matching building maximum; an unrecognised state gets the
        /// average count.
        /// </summary>
        private void UpdateBuildingSlots()
        {
            int slots;
            switch (economyState)
            {
                case EconomyState.Destitute:
                    slots = Economy.DestituteBuildingMax;
                    break;
                case EconomyState.Poor:
                    slots = Economy.PoorBuildingMax;
                    break;
                case EconomyState.Average:
                    slots = Economy.AverageBuildingMax;
                    break;
                case EconomyState.Prosperous:
                    slots = Economy.ProsperousBuildingMax;
                    break;
                case EconomyState.Booming:
                    slots = Economy.BoomingBuildingMax;
                    break;
                default:
                    slots = Economy.AverageBuildingMax;
                    break;
            }

            buildingSlots = slots;
        }

        /// <summary>
        /// Theme None uses the fixed default set and then fills the remaining slots; any other
        /// theme builds exactly the listed buildingTypes, each through the normal build tests.
        /// </summary>
        public void BuildBuildings()
        {
            if (theme == TownThemeType.None)
            {
                DefaultBuildingGeneration();
            }
            else
            {
                TypeBasedBuildingGeneration();
            }
        }

        private void TypeBasedBuildingGeneration()
        {
            foreach (var buildingType in buildingTypes)
            {
                var building = Building.GetBuildingInstance(buildingType, false);

                AttemptBuildBuilding(building, this);
            }
        }

        private void DefaultBuildingGeneration()
        {
            // Leaves alone a town that already has buildings, so running this twice does nothing.
            if (Buildings.Any()) return;

            // The street and the four core buildings are force-built, while the five that follow
            // are only attempted and can be refused by their requirements, the one-per-town rule
            // or placement.
            ForceBuildBuilding(new Street(), this);

            ForceBuildBuilding(new TownCenter(), this);
            ForceBuildBuilding(new Marketplace(), this);
            ForceBuildBuilding(new Graveyard(), this);
            ForceBuildBuilding(new TownWell(), this);

            AttemptBuildBuilding(new Inn(), this);
            AttemptBuildBuilding(new Conclave(), this);
            AttemptBuildBuilding(new Outfitter(), this);
            AttemptBuildBuilding(new Docks(), this);
            AttemptBuildBuilding(new Healer(), this);

            // Monuments are built through BuildBuilding directly, skipping the requirement,
            // one-per-town and placement tests.
            foreach (var deathEvent in this.GetHistory().OfType<DeathEvent>())
            {
                //build monuments for famous dead people.
                BuildBuilding(Monument.Create(deathEvent.greatPerson), this);
            }

            // Keeps adding buildings while slots remain and stops as soon as BuildSomethingGood
            // builds nothing; 100 is the pass limit given to utility.While.
            utility.While(() => GetAvailableBuildingSlots() > 0,
                () => BuildSomethingGood() ? utility.LoopState.Continue : utility.LoopState.Break,
                100
            );

            DLogger.Log($"Building Slots: {buildingSlots}", ProcessTag.building);
            foreach (var x in Buildings.Where(x =>
                         !x.buildingCategory.IsOneOf(BuildingCategory.Default, BuildingCategory.Dwelling) &&
                         x.consumesBuildingSlot))
                DLogger.Log(x.ToString(), ProcessTag.building);
        }

        /// <summary>
        /// Counts only slot-consuming buildings outside the Default and Dwelling categories: 8
        /// slots with 5 such buildings leaves 3.
        /// </summary>
        private int GetAvailableBuildingSlots()
        {
            var used = Buildings.Where(x =>
                    !x.buildingCategory.IsOneOf(BuildingCategory.Default, BuildingCategory.Dwelling))
                .Count(x => x.consumesBuildingSlot);
            return buildingSlots - used;
        }

        /// <summary>
        /// Fills basic gaps first. If the town has no food, raw-material or raw-craft producer
        /// available, one of that kind is tried, in that order, and the first success ends the
        /// call.
        /// </summary>
        private bool BuildSomethingGood()
        {
            // ACQUIRING RESOURCES

            var hasFood = this.HasBuildingAvailable<GrainField>() || this.HasBuildingAvailable<Docks>() || this.HasBuildingAvailable<Pasture>();
            var hasRawMaterials =
                this.HasBuildingAvailable<Mine>() ||
                this.HasBuildingAvailable<LoggingCamp>() ||
                this.HasBuildingAvailable<Quarry>();
            var hasRawCrafts =
                this.HasBuildingAvailable<Weaver>() ||
                this.HasBuildingAvailable<Winery>() ||
                this.HasBuildingAvailable<Herbalist>();

            if (!hasFood && AttemptBuildOneOf(new GrainField(), new Pasture())) return true;
            if (!hasRawMaterials && AttemptBuildOneOf(new Mine(), new LoggingCamp(), new Quarry())) return true;
            if (!hasRawCrafts && AttemptBuildOneOf(new Weaver(), new Winery(), new Herbalist())) return true;
            
            // Otherwise the candidates are grouped by the minimum economy they need, and the
            // groups are tried from the town's current economy state down to Destitute, so a
            // richer town can still fall back to cheaper buildings.
            var buildingList = new List<Building>
            {
                new Alchemist(), new AnimalTrader(), new Armorer(), new Blacksmith(), new Brewer(),
                new Carpenter(), new Distiller(), new FinancialHouse(), new GlassMakersWorkshop(), new GrainField(),
                new Herbalist(), new Jeweler(), new LoggingCamp(), new Mine(),
                new Papermaker(), new Pasture(), new Quarry(), new Shipwright(), new Tailor(),
                new Theatre(), new Weaponsmith(), new Weaver(), new Winery()
            };

            if (Constants.FeatureToggles.Slavery)
            {
                buildingList.Add(new Slaver());
            }


            var dictionary = buildingList.GroupBy(building => building.minimumEconomy)
                .ToDictionary(group => group.Key, group => group.ToList());

            // The loop's local economy hides the field of the same name; it counts down through
            // the enum's numeric values and stops after Destitute.
            for (int economy = (int)economyState; economy > (int)EconomyState.Destitute - 1; economy--)
            {
                if (dictionary.ContainsKey((EconomyState)economy))
                {
                    if (AttemptBuildOneOf(dictionary[(EconomyState)economy])) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets each listed tag to 1 when this town or any other town exports it, and leaves it at
        /// 0 otherwise.
        /// </summary>
        private Dictionary<ItemTag, int> AvailableWorldResources()
        {
            var itemTags = new Dictionary<ItemTag, int>();

            itemTags[ItemTag.Metal] = 0;
            itemTags[ItemTag.Ale] = 0;
            itemTags[ItemTag.Armor] = 0;
            itemTags[ItemTag.Art] = 0;
            itemTags[ItemTag.Clothing] = 0;
            itemTags[ItemTag.Fish] = 0;
            itemTags[ItemTag.Flower] = 0;
            itemTags[ItemTag.Furniture] = 0;
            itemTags[ItemTag.Grain] = 0;
            itemTags[ItemTag.Herb] = 0;
            itemTags[ItemTag.Jewelry] = 0;
            itemTags[ItemTag.Livestock] = 0;
            itemTags[ItemTag.Paper] = 0;
            itemTags[ItemTag.Potion] = 0;
            itemTags[ItemTag.Spirit] = 0;
            itemTags[ItemTag.Stone] = 0;
            itemTags[ItemTag.Textile] = 0;
            itemTags[ItemTag.Tool] = 0;
            itemTags[ItemTag.Weapon] = 0;
            itemTags[ItemTag.Wine] = 0;
            itemTags[ItemTag.Wood] = 0;

            foreach (var key in itemTags.Keys.ToList())
            {
                if (AccessToResource(key) != null) itemTags[key] += 1;
            }

            return itemTags;
        }

        /// <summary>
        /// This town's own exports come first; otherwise returns the first other town in
        /// World.towns that exports the tag, or null.
        /// </summary>
        private Town AccessToResource(ItemTag itemTag)
        {
            if (exports.Contains(itemTag)) return this;

            foreach (var t in World.towns)
                if (t != this && t.exports != null && t.exports.Contains(itemTag))
                    return t;

            return null;
        }


        private bool AttemptBuildOneOf(params Building[] buildings)
        {
            return AttemptBuildOneOf(buildings.ToList());
        }

        /// <summary>
        /// Tries candidates one at a time as Take pulls them from the list, and stops at the first
        /// successful build. The list is used up in the process, and the loop is capped at 50
        /// passes.
        /// </summary>
        private bool AttemptBuildOneOf(List<Building> buildings)
        {
            var built = false;
            utility.While(() => buildings.Count > 0, () =>
            {
                var building = buildings.Take();
                if (AttemptBuildBuilding(building, this))
                {
                    built = true;
                    return utility.LoopState.Break;
                }

                return utility.LoopState.Continue;
            }, 50);

            return built;
        }

        private bool BuildingExistsSomewhere(Type type)
        {
            return World.towns.Any(t => t.BuildingAlreadyExists(type));
        }

        public Building DamageBuilding()
        {
            // Picks a random building and damages it.
            var building = utility.ChooseOne(Buildings);
            return DamageBuilding(building);
        }

        public Building DamageBuilding(Building building)
        {
            building.Damage();
            return building;
        }

        #endregion

        #region MageTower

        /// <summary>
        /// Looks at the hexes next to the player's current top-level location rather than at this
        /// town's own position.
        /// </summary>
        public bool HasMageTower()
        {
            return Game.Instance.player.currentLocation.GetTopLevelLocation().GetAdjacentHexes().Any(x => x.hasMageTower);
        }

        /// <summary>
        /// Flags and decorates the hex, queues a hex map refresh and broadcasts the purchase
        /// together with the current mayor, who may be null.
        /// </summary>
        public void AddNewTowerToMap(Location location)
        {
            location.CreateDecoration(utility.random, HexMapLayer.AboveDecorations, LocationDecorationTag.WizardTower);
            location.hasMageTower = true;
            HUDController.QueueUpdates(UIUpdate.HexMap);

            var payload = new MageTowerPropertyPurchasedPayload(location, Mayor, this);

            Messenger<MageTowerPropertyPurchasedPayload>.Broadcast(Events.MageTowerPropertyPurchased, payload);
        }

        #endregion

        #region Opinion

        /// <summary>
        /// Sums the relationship strength of every adult, other than the person themself, who knows
        /// the person, then divides by the number of all adults and truncates. Four adults, two of
        /// whom know the person with strengths 10 and 30, give 40 / 4 = 10.
        /// </summary>
        public int PublicOpinion(Character personOfInterest)
        {
            var opinion = 0f;

            foreach (var npc in AdultNPCs)
            {
                if (npc != personOfInterest && npc.Knows(personOfInterest))
                    opinion += npc.relationships[personOfInterest].strength;
            }

            return (int)(opinion / AdultNPCs.Count);
        }

        /// <summary>
        /// Adds the change without any bounds and shows it as a notice.
        /// </summary>
        public void UpdateReputation(float amount)
        {
            reputation += amount;
            Game.Instance.Notice("Reputation " + amount);
        }

        #endregion


        public string ToDebugString()
        {
            return name + " (" + base.ToString() + ")";
        }

        public override string ToString()
        {
            return name ?? "";
        }

        /// <summary>
        /// Resolves a patrol raid as separate d20 rolls for an injury, a death, a capture (only for
        /// races that take prisoners), building damage, wall collapse, gold theft and item theft.
        /// It then builds the message and raises unrest if anything happened.
        /// </summary>
        public void AttackTownWithPatrol(Patrol patrol)
        {
            var chance = 16;
            var eventMod = 0;
            
            //Check Walls
            if (walled)
                eventMod = -3;
            
            //Check Guards on Duty
            var defenderBonus = -utility.Clamp(GetGuardsOnDuty().Count, 0, 2);                        
            
            int roll;
            
            //Events
            Character lostCharacter1 = null;
            Character lostCharacter2 = null;
            Character lostCharacter3 = null;
            Building destroyedBuilding = null;
            
            var wallsDestroyed = false;
            var itemLostTag = ItemTag.None;
            var goldLost = 0;

            //Description
            var description = patrol.lair.race.namePlural.Capitalize() + " attacked the town";
            bool somethingHappened = false;
            
            //Generate Events            
            roll = utility.d20();
            if (roll <= chance + eventMod + defenderBonus)
            {
                // GetRandomPersonByAge returns null when no NPC is 16 or older; nobody is hurt
                // then.
                lostCharacter1 = GetRandomPersonByAge(16);
                if (lostCharacter1 != null)
                {
                    // Injury damage is a random amount between 1 and max HP minus 1.
                    lostCharacter1.TakeDamage(new Damage(utility.RandomRange(1, (int)lostCharacter1.GetTotalStatValue(Stat.MaxHP) - 1),
                        new List<DamageType> { DamageType.Physical }), description);
                    somethingHappened = true;
                }
            }
            
            roll = utility.d20();
            if (roll <= chance + eventMod + defenderBonus)
            {
                lostCharacter2 = GetRandomPersonByAge(16);
                if (lostCharacter2 != null)
                {
                    // Deals the victim's full max HP, which the message reports as a death.
                    lostCharacter2.TakeDamage(new Damage(lostCharacter2.GetTotalStatValue(Stat.MaxHP),
                        new List<DamageType> { DamageType.Physical }), description);
                    somethingHappened = true;
                }
            }

            if (patrol.lair.race.takesPrisoners)
            {
                roll = utility.d20();
                if (roll <= chance + eventMod + defenderBonus)
                {
                    lostCharacter3 = GetRandomPersonByAge(16);
                    if (lostCharacter3 != null)
                    {
                        // The captive is first marked missing and then held by the patrol's lair.
                        lostCharacter3.Missing(Game.Instance.Now);
                        lostCharacter3.BecomePrisoner(patrol.lair);

                        somethingHappened = true;
                    }
                }
            }

            roll = utility.d20();
            if (roll <= chance + eventMod + defenderBonus)
            {
                destroyedBuilding = DamageBuilding();
                somethingHappened = true;
            }

            if (walled)
            {
                roll = utility.d20();
                // Wall collapse uses the base chance only, ignoring walls and guards.
                if (roll <= chance)
                {
                    walled = false;
                    wallsDestroyed = true;
                    somethingHappened = true;
                }
            }                
            
            roll = utility.d20();
            if (roll <= chance + eventMod + defenderBonus && Mayor != null)
            {
                var mayorInv = Mayor.Get<Job>(Facts.job).workplace.inventory;
                
                // Takes no more than the gold in the mayor's workplace inventory: a roll of 600
                // against 250 gold takes 250.
                goldLost = Mathf.Min(mayorInv.Gold, utility.RandomRange(200, 1000, 50));
                mayorInv.PayGold(goldLost, patrol.inventory);
                somethingHappened = true;
            }            
            
            roll = utility.d20();
            if (roll <= chance + eventMod + defenderBonus)
            {
                // Moves the items of one randomly chosen tag from the merchant's inventory into
                // the patrol's.
                itemLostTag = utility.ChooseOne(Merchant.inventory.GetAllItemTags());
                Merchant.inventory.MoveByTag(patrol.inventory, itemLostTag);
                somethingHappened = true;
            }
            
            //Event Display
            description += "!";

            
            if (lostCharacter1 != null)
                description += $"  {lostCharacter1.FullName} was {utility.Choose("hurt", "injured", "wounded")}.";
            if (lostCharacter2 != null)
                description += $"  {lostCharacter2.FullName} was {utility.Choose("killed", "slain", "cut down")} in the {utility.Choose("chaos", "melee", "fray", "battle")}.";
            if (lostCharacter3 != null)
                description += $"  {lostCharacter3.FullName} {utility.Choose("was taken", "was captured", "is missing")}.";
            
            if (destroyedBuilding != null)
                description += $"  The {destroyedBuilding.name} {utility.Choose("was damaged", "is barely standing", "is wrecked", "needs repairs")}.";
            
            if (wallsDestroyed)
                description += $"  {utility.Choose("The walls didn't hold", "They leveled our walls", "Our walls collapsed", "The walls are ruined")}.";
            
            if (goldLost > 0)
                description += $"  They {utility.Choose("took some gold", "looted our gold", "stole some gold", "made off with our gold")}.";
            
            if (itemLostTag != ItemTag.None)
                description += $"  They {utility.Choose("stole our", "took our", "made off with our", "looted our", "plundered our")} {itemLostTag}.";
                        
            if (!somethingHappened)
                description += utility.Choose("  But we were too much for them.", "  We beat them back.", "  They were quickly routed.", "  We put up a strong defense.", "  We came out unscathed.");
            else
            {
                // Unrest rises by a d6 only when at least one event occurred.
                var unrestIncrease = utility.d6();
                unrest += unrestIncrease;
                description += $"  Unrest increased {unrestIncrease}%";
            }

            
            // Add notification if the player is in this town
            if (Game.Instance.player.currentLocation.GetTownAtLocation() == this)
            {
                Game.Instance.AddNotification(name + " is under attack by " + patrol.lair.race.namePlural + "!",
                    NotificationCategory.WorldEvent, new WorldDate(Game.Instance.Now));
            }
        }


        #region Quests

        public void AddQuestSource(QuestSourceSpecific source)
        {
            townQuestSources.ProposeSource(source);
        }

        public void UpdateQuestSourceState()
        {
            // Picks one of the state sources at random to be the current one.
            townQuestSources.currentStateSource = questStateSources.ChooseOne();
        }

        public void UpdateNearbyQuestSources()
        {
            // Takes lairs within 10 hexes that are not destroyed and reduces them to distinct race
            // types, so each race proposes one source per call.
            var nearbyRaces = Game.Instance.world.GetLairsWithinXHexes(this, 10)
                .Where(x => !x.destroyed)
                .Select(x => x.race.type)
                .Distinct()
                .ToList();

            foreach (var raceType in nearbyRaces)
            {
                QuestSourceType? sourceType;

                switch (raceType)
                {
                    case RaceType.Bandit:
                        sourceType = QuestSourceType.NearbyBanditLair;
                        break;
                    case RaceType.Goblin:
                        sourceType = QuestSourceType.NearbyGoblinLair;
                        break;
                    case RaceType.Skeleton:
                        sourceType = QuestSourceType.NearbySkeletonLair;
                        break;
                    case RaceType.Spider:
                        sourceType = QuestSourceType.NearbySpiderLair;
                        break;
                    case RaceType.Wolf:
                        sourceType = QuestSourceType.NearbyWolfLair;
                        break;
                    default:
                        sourceType = null;
                        break;
                }

                // Races with no mapped source type are logged as warnings and skipped.
                if (!sourceType.HasValue)
                {
                    DLogger.Error(426, $"Unable to create a quest source for a {raceType} lair",
                        ErrorSeverity.Warning, ProcessTag.quest);
                }
                else
                {
                    var source = QuestSource.Create(sourceType.Value);
                    townQuestSources.ProposeSource(source);
                }
            }
        }

        #endregion

        #region Defending

        public void DefendTown()
        {
            // The counter rises before the encounter starts.
            timesDefended++;
            Game.Instance.RunEncounter(new EncounterGuards(this));
        }

        /// <summary>
        /// Walks the list backwards so that removing each guard does not skip the next one. Guards
        /// at 0 HP or less die and lower the population, and every guard is taken off defense duty.
        /// An empty population then destroys the town.
        /// </summary>
        private void OnDefenseFinish()
        {
            for (var i = guardsOnDefense.Count - 1; i >= 0; i--)
            {
                if (guardsOnDefense[i].HP <= 0)
                {
                    guardsOnDefense[i].DeclareDead();
                    currentPopulation--;
                }

                guardsOnDefense.Remove(guardsOnDefense[i]);
            }

            if (currentPopulation <= 0) DestroyTown();
        }

        /// <summary>
        /// Reduces defender counts per band under a Winter's Wrath effect, taking from the last
        /// band first, with the reduction capped at total defenders minus one. With bands [3, 2]
        /// and a reduction of 10, the cap is 4: the last band goes from 2 to 0 using 2, then the
        /// first goes from 3 to 1 using 2, giving [1, 0].
        /// </summary>
        private int[] ProcessWintersWrath(int[] defenders)
        {
            var effect = World.locationDictionary[this.Position].mapEffects
                .FirstOrDefault(effect => effect is MapEffectWintersWrath) as MapEffectWintersWrath;

            if (effect == null) return defenders;

            var initialDefenders = defenders.Sum();
            var industryOffset = Math.Min(effect.GetDefenderReduction(), initialDefenders - 1);
            

            for (var townSize = defenders.Length - 1; townSize >= 0; townSize--)
            {
                for (var i = 0; i < 100; i++)
                {
                    var defenderSnapshot = defenders[townSize];
                    var offsetSnapshot = industryOffset;

                    defenders[townSize]--;
                    industryOffset--;

                    if (defenders[townSize] >= defenderSnapshot)
                        DLogger.Error(57, "Defenders should decrease each iteration.", ProcessTag.town);
                    if (industryOffset >= offsetSnapshot)
                        DLogger.Error(58, "Defender reduction should decrease each iteration.", ProcessTag.town);

                    // Each inner pass removes one defender and one unit of reduction. A band ends
                    // when it is empty or the reduction is used up, and the 100-pass limit bounds
                    // the loop.
                    if (defenders[townSize] <= 0 || industryOffset <= 0) break;
                }

                if (industryOffset == 0) break;
            }

            return defenders;
        }

        /// <summary>
        /// Returns the defender table for the current size; an unrecognised size uses the village
        /// table.
        /// </summary>
        private int[][] GetNumberOfGuards()
        {
            int[][] guards;

            switch (size)
            {
                case TownSize.Village:
                    guards = Constants.villageDefenders;
                    break;
                case TownSize.SmallTown:
                    guards = Constants.smallTownDefenders;
                    break;
                case TownSize.LargeTown:
                    guards = Constants.largeTownDefenders;
                    break;
                case TownSize.SmallCity:
                    guards = Constants.smallCityDefenders;
                    break;
                case TownSize.LargeCity:
                    guards = Constants.largeCityDefenders;
                    break;
                default:
                    guards = Constants.villageDefenders;
                    break;
            }

            return guards;
        }

        #endregion

        #region Destruction

        /// <summary>
        /// Order matters. The player is moved out while ParentLocation is still set, data is
        /// cleaned while Position and connections are intact, the town leaves the world lists
        /// before TownDestroyed is broadcast, and the ruins are placed at the same coordinates
        /// afterwards.
        /// </summary>
        public void DestroyTown()
        {
            DLogger.Log($"Destroying town: {this}", ProcessTag.town);

            // Moves the player out of the town or one of its buildings first so they are not left
            // inside a location that is about to be torn down.
            if (Game.Instance.player.currentLocation == this || Game.Instance.player.currentLocation.ParentLocation == this)
                Game.Instance.TravelTo(ParentLocation);

            CleanUpData();

            World.locations.Remove(this);
            World.towns.Remove(this);
            World.townDictionary.Remove(Position);
            ParentLocation = null;

            Messenger<Town>.Broadcast(Events.TownDestroyed, this);

            // SetUpRuins reads size from currentPopulation, which CleanUpData does not clear, so
            // the ruins match the town's size when it was destroyed.
            SetUpRuins();

            var hex = World.locationDictionary[Position];

            if (World.townDictionary.ContainsKey(hex.Position))
                DLogger.Error(59, "There should be no town at this location.", ProcessTag.town);

            // Removes the settlement-size decorations from the hex so the map no longer draws a
            // town there.
            var townDecorations = hex.locationDecorations.Where(decoration =>
                decoration.decorationData.tags.ContainsAny(new[]
                {
                    LocationDecorationTag.Village, LocationDecorationTag.SmallTown, LocationDecorationTag.LargeTown,
                    LocationDecorationTag.SmallCity, LocationDecorationTag.LargeCity
                })).ToList();

            foreach (var decoration in townDecorations)
                hex.locationDecorations.Remove(decoration);

            HUDController.Instance.ChangeSceneSetup(SceneSetup.HexMap);
        }

        /// <summary>
        /// Drops the road link and the first water connection that leads to the given town, if
        /// there is one.
        /// </summary>
        public void RemoveConnections(Town town)
        {
            townsConnectedByRoads.Remove(town);

            var waterConnection = townsConnectedByWater.FirstOrDefault(connection => connection.town == town);
            if (waterConnection != null)
                townsConnectedByWater.Remove(waterConnection);
        }

        /// <summary>
        /// Empties collections and facts and drops references. Connected towns are told to drop
        /// their link back to this town before its own lists are cleared. People and patrols still
        /// here are sent out to the hex, iterating from the end in case each Visit shortens the
        /// list.
        /// </summary>
        private void CleanUpData()
        {
            var hex = World.locationDictionary[Position];

            childLocations.Clear();
            if (this.Have<Building>(Facts.buildings))
                this.Remove<Building>(Facts.buildings);
            locationDecorations.Clear();
            newcomers.Clear();
            visualFeatureData.Clear();
            mapEffects.Clear();
            hex.mapEffects.Clear();
            features.Clear();
            resources.Clear();
            rollingMoistureModifiers.Clear();
            staticMoistureModifiers.Clear();
            rollingTemperatureModifiers.Clear();
            staticTemperatureModifiers.Clear();
            households.Clear();
            npcs.Clear();
            unsafeHexes.Clear();
            imports.Clear();
            exports.Clear();
            graveyard.Clear();
            armies.Clear();
            populationHistory.Clear();
            guardsOnDefense.Clear();
            townQuestSources = null;
            currentSkirmish = null;
            calendar = null;
            guardOnGateDuty = null;

            if (townsConnectedByRoads != null)
            {
                foreach (var town in townsConnectedByRoads)
                    town.RemoveConnections(this);

                townsConnectedByRoads.Clear();
            }

            if (townsConnectedByWater != null)
            {
                for (var i = townsConnectedByWater.Count - 1; i >= 0; i--)
                    townsConnectedByWater[i].town.RemoveConnections(this);

                townsConnectedByWater.Clear();
            }

            var peopleHere = GetAllPeopleHere();
            for (var i = peopleHere.Count - 1; i >= 0; i--)
                peopleHere[i].Visit(hex, false);

            for (var i = patrolsHere.Count - 1; i >= 0; i--)
                patrolsHere[i].Visit(hex, false);

            if (this.Has<JobMayor>(Facts.mayor))
                this.Remove<JobMayor>(Facts.mayor);

            if (this.Has<Merchant>(Facts.merchant))
                this.Remove<Merchant>(Facts.merchant);

            if (this.Has<SimulatableObject>(Facts.simulatable))
                this.Remove<SimulatableObject>(Facts.simulatable);

            if (this.Has<Inventory>(Facts.locationInventory))
                this.Remove<Inventory>(Facts.locationInventory);
        }

        /// <summary>
        /// Wood, stone and loot chances come from per-size constants; an unmatched size gets a
        /// generic name with no wood, stone or loot.
        /// </summary>
        private void SetUpRuins()
        {
            var ruinsName = string.Empty;
            var wood = 0;
            var stone = 0;
            var lootOpportunities = 0;

            switch (size)
            {
                case TownSize.Village:
                    ruinsName = "Village Ruins";
                    wood = Constants.villageRuinsWood;
                    stone = Constants.villageRuinsStone;
                    lootOpportunities = Constants.villageLootOpportunities;
                    break;
                case TownSize.SmallTown:
                    ruinsName = "Small Town Ruins";
                    wood = Constants.smallTownRuinsWood;
                    stone = Constants.smallTownRuinsStone;
                    lootOpportunities = Constants.smallTownLootOpportunities;
                    break;
                case TownSize.LargeTown:
                    ruinsName = "Large Town Ruins";
                    wood = Constants.largeTownRuinsWood;
                    stone = Constants.largeTownRuinsStone;
                    lootOpportunities = Constants.largeTownLootOpportunities;
                    break;
                case TownSize.SmallCity:
                    ruinsName = "Small City Ruins";
                    wood = Constants.smallCityRuinsWood;
                    stone = Constants.smallCityRuinsStone;
                    lootOpportunities = Constants.smallCityLootOpportunities;
                    break;
                case TownSize.LargeCity:
                    ruinsName = "Large City Ruins";
                    wood = Constants.largeCityRuinsWood;
                    stone = Constants.largeCityRuinsStone;
                    lootOpportunities = Constants.largeCityLootOpportunities;
                    break;
                default:
                    ruinsName = "Town Ruins";
                    break;
            }

            var ruins = new TownRuins(ruinsName, x, y, LocationType.Ruin, lootOpportunities);
            ruins.inventory.Add(new Wood(), wood, true);
            ruins.inventory.Add(new Stone(), stone, true);
            // Quest key items pass to the ruins and are cleared from the town, so they are not
            // held in two places.
            ruins.AddKeyItems(questItems);
            questItems.Clear();

            World.locations.Add(ruins);
            World.townRuins.Add(ruins);
            // Dictionary.Add throws if ruins are already registered at these coordinates.
            World.townRuinsDictionary.Add(new Vector2Int(x, y), ruins);
        }

        #endregion

        #region Gate Crime

        /// <summary>
        /// Each crime adds a fixed amount to wanted: 20 for theft and casting, 40 for murdering a
        /// civilian, 60 for a guard, 100 for the mayor or an assault on the town, and 10 otherwise.
        /// It also pushes the player's soul toward Desire. Failed sneak and climb attempts arrive
        /// here as theft.
        /// </summary>
        public void CommitCrime(Crime crime)
        {
            int level;

            switch (crime)
            {
                case Crime.Cast:
                    level = 20;
                    break;
                case Crime.Theft:
                    level = 20;
                    break;
                case Crime.MurderCivillian:
                    level = 40;
                    break;
                case Crime.MurderGuard:
                    level = 60;
                    break;
                case Crime.MurderMayor:
                    level = 100;
                    break;
                case Crime.AssaultTown:
                    level = 100;
                    break;
                default:
                    level = 10;
                    break;
            }
            
            //Increase the Player's Desire due to their Evil Behaviour.                        
            Game.Instance.player.soul.Affect(Ethic.Desire, SoulEffect.SmallIncrease);

            Game.Instance.Notice($"Wanted level increased {level}%");
            wanted += level;
        }

        /// <summary>
        /// Square of the truncated wanted level: wanted 30.5 gives 30 × 30 = 900.
        /// </summary>
        public int Bounty()
        {
            return (int)wanted * (int)wanted;
        }

        /// <summary>
        /// At least 100, or half the gate toll if that is larger. With a toll of 5 the half is 2,
        /// so the bribe is 100.
        /// </summary>
        public int Bribe()
        {
            var bribe = 100;

            if (GateToll() / 2 > 100) bribe = GateToll() / 2;

            return bribe;
        }

        /// <summary>
        /// The longer of one week in hours and half the bounty. Wanted 30 gives a bounty of 900, so
        /// 450 hours whenever that exceeds a week.
        /// </summary>
        public int JailTime()
        {
            var jail = WorldDate.hoursPerWeek;

            //add an hour in jail for every 2 bounty.
            var extra = Bounty() / 2;

            if (jail > extra)
                return jail;
            return extra;
        }

        #endregion

        #region Periodic Updates

        /// <summary>
        /// Runs on the player's first visit. Buildings are generated only now, a town without walls
        /// gains them on a d20 roll of 18 or more, imports and exports are rebuilt from the real
        /// buildings, and nearby lairs propose quest sources.
        /// </summary>
        protected override void OnPlayerFirstVisitInternal()
        {
            BuildBuildings();

            if (!walled && utility.d20() >= 18) walled = true;

            RecalculateImportsExports(Buildings);

            UpdateNearbyQuestSources();

            Game.Instance.subjectKnowledgeManager.LearnKeyword(name, SubjectCategory.Place, (int)id);
        }

        /// <summary>
        /// The gate guard is picked before building thresholds are checked, jobs are filled before
        /// NPCs are simulated, and OnTownVisited is raised last.
        /// </summary>
        protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
        {
            calendar.Process(); // Process Calendar First
            GetGuardsOnDuty();
            CheckBuildingThresholds(time);
            FillOpenJobPositions();
            UpdateNPCs();

            // A state source is picked here only if none is set; otherwise the monthly refresh is
            // what changes it.
            if (townQuestSources.currentStateSource == null) UpdateQuestSourceState();

            if (IsReadyForAnnualRefresh())
            {
                RecalculateImportsExports(Buildings);
                lastAnnualRefreshed = Game.Instance.Now;
            }
            
            // Runs on every visit, so older towns where a rival lives gain a conclave.
            EnsureRivalTownHasConclave();
            
            OnTownVisited?.Invoke(this);
        }

        /// <summary>
        /// Population growth and the drift of reputation and wanted run only while the player is
        /// nearby, scaled by the elapsed time.
        /// </summary>
        protected override void OnPlayerNearbyInternal(WorldDateDifference time)
        {
            HandlePopulationGrowth(time);
            UpdateTownStatsOverTime(time);
        }

        /// <summary>
        /// Monthly work: quest sources are processed and re-picked. Purchase counts and price rolls
        /// are replaced with empty dictionaries, which resets purchase limits and makes the next
        /// price check roll again.
        /// </summary>
        public override void OnRefreshMonthly()
        {
            base.OnRefreshMonthly();

            townQuestSources.ProcessMonthly();
            UpdateQuestSourceState();
            UpdateNearbyQuestSources();

            itemsPurchased = new Dictionary<ItemTag, int>();
            commodityPriceRandomization = new Dictionary<ItemTag, float>();
        }

        public bool IsReadyForAnnualRefresh()
        {
            // Checks whether the time between lastAnnualRefreshed and now amounts to at least one
            // year.
            return (this.lastAnnualRefreshed - Game.Instance.Now).IsGreaterThanOrEqualTo(1, TimeUnit.Year);
        }

        public void RecordInHistory(SimEvent simEvent)
        {
            // The event must be a CalendarEvent; any other SimEvent throws on the cast.
            calendar.Add((CalendarEvent)simEvent);
        }

        public void OnSimulated_HistoryGeneration(WorldDateDifference time)
        {
            HandlePopulationGrowth(time);
        }

        /// <summary>
        /// Rolled once, on the first call: one of population, military or economy, with a d6 goal,
        /// which is then cached.
        /// </summary>
        public Dictionary<string, int> GetStatGoals()
        {
            if (statGoals == null)
            {
                statGoals = new Dictionary<string, int>();

                var stat = utility.Choose("population", "military", "economy");
                var goal = utility.d6();

                statGoals.Add(stat, goal);
            }

            return statGoals;
        }

        private Dictionary<string, int> statGoals;


        /// <summary>
        /// Growth is simple rather than compounded: population × rate × years, truncated, so a
        /// short span or a small town can round down to no change at all.
        /// </summary>
        private void HandlePopulationGrowth(WorldDateDifference time)
        {
            var pop = currentPopulation;
            var yearlyGrowthRate = basePopulationGrowth.ToPercent();
            var years = time.InYears;
            var change = (int)(pop * yearlyGrowthRate * years);

            currentPopulation = pop + change;
        }

        #region Guards On Duty

        /// <summary>
        /// Returns every NPC whose job is exactly JobSoldier. As a side effect it picks one of them
        /// at random as the guard on gate duty, or clears that guard when there are none.
        /// </summary>
        public List<Character> GetGuardsOnDuty()
        {
            var peopleOnDuty = GetPeopleOfJob(typeof(JobSoldier));

            if (peopleOnDuty.Count > 0)
                guardOnGateDuty = utility.ChooseOne(peopleOnDuty);
            else
                guardOnGateDuty = null;

            return peopleOnDuty;
        }

        #endregion

        #region Building Updates

        private void CheckBuildingThresholds(WorldDateDifference time)
        {
            // Iterates backwards so that buildings removed during their own update do not shift
            // the ones still to be visited.
            for (var i = Buildings.Count - 1; i >= 0; i--) Buildings[i].UpdateBasedOnRequirementThresholds(this, time);
        }

        #endregion

        #region Characters

        /// <summary>
        /// Collects every opening across all buildings that can be filled, then fills each one in
        /// turn.
        /// </summary>
        private void FillOpenJobPositions()
        {
            var jobOpenings = Buildings.SelectMany(
                building => building.Have<JobOpening>(Facts.jobOpenings).Where(position => position.CanBeFilled()).Get()
            );

            var openPositions = jobOpenings.ToList();
            var length = jobOpenings.Count();
            for (int i = 0, j = length; i < j; i++)
            {
                openPositions[i].job.FillPosition();
            }
        }

        private void UpdateNPCs()
        {
            // Simulates a copy of the list, so changes to npcs during simulation do not disturb
            // the loop.
            foreach (var c in new List<Character>(npcs))
                c.Simulate(utility.random, SimContext.PlayerIsNearby);
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Reputation moves toward zero by one per week without crossing it: -3 after 5 weeks
        /// becomes 0, and 10 after 2 weeks becomes 8. Wanted falls by 5 per week and stops at zero,
        /// so 12 after 3 weeks becomes 0.
        /// </summary>
        private void UpdateTownStatsOverTime(WorldDateDifference time)
        {
            var weeks = time.InWeeks;

            if (reputation < 0) reputation += Mathf.Min(weeks, Mathf.Abs(reputation));
            if (reputation > 0) reputation -= Mathf.Min(weeks, Mathf.Abs(reputation));

            if (wanted > 0) wanted -= 5 * weeks;

            wanted = Mathf.Max(wanted, 0);
        }

        #endregion

        #endregion

        #region Interface Implementations
        public override List<string> ContextTags => new List<string> { "location", "town" };

        public static ITextGenContext GetRandomTown()
        {
            // Random town from the world, for text generation.
            return Game.Instance.world.towns.ChooseOne();
        }

        public override List<string> GetRequiredTags()
        {
            return new List<string> { "town" };
        }
        
        #endregion
        #region Town methods

        /// <summary>Gets the towns directly connected by roads.</summary>
        public List<Town> GetTownsConnectedByRoads()
        {
            // Returns the live list, so a caller that changes it changes the town's connections.
            return townsConnectedByRoads;
        }

        /// <summary> Gets the water connections to other towns, recalculating or dropping paths that are no longer water. </summary>
        public List<TownWaterConnection> GetTownsConnectedByWater()
        {
            // Repairs water connections in place before returning them. A path that no longer
            // counts as water is recalculated, or dropped when no new water path exists. Returns a
            // deduplicated copy, or null when the list itself is null.
            if (townsConnectedByWater == null) return null;
            
            for (int i = townsConnectedByWater.Count - 1; i >= 0; i--)
            {
                if (!IsPathWater(townsConnectedByWater[i].path))
                {
                    var recalculatedPath = World.FindWaterPath(this, townsConnectedByWater[i].town);

                    if (recalculatedPath.Count <= 0)
                    {
                        townsConnectedByWater.RemoveAt(i);
                    }
                    else
                    {
                        Debug.Log("Path recalculated");
                        townsConnectedByWater[i].path = recalculatedPath;
                    }    
                }
            }

            return townsConnectedByWater?.Distinct().ToList();
        }

        /// <summary>
        /// The endpoints are expected to be the two towns on land, so null, empty and one-tile
        /// paths are rejected, a land tile at either end is set aside, and every remaining tile
        /// must be open water or hold a town. For example, [town, lake, lake, town] passes, while
        /// [town, lake, forest, lake, town] fails on the forest.
        /// </summary>
        private bool IsPathWater(List<Location> path)
        {
            if (path == null)
            {
                DLogger.Log($"Path being tested for water is null. Returning false.", ProcessTag.economy);
                return false;
            }
                
            if (path.Count == 0)
            {
                DLogger.Log($"Path being tested for water is empty. Returning false.", ProcessTag.economy);
                return false;
            }

            if (path.Count == 1)
            {
                DLogger.Log($"Path being tested for water is only one tile. This is unexpected behavior. Returning false.", ProcessTag.economy);
                return false;
            }

            var pathSnapshot = new List<Location>(path);

            if (!pathSnapshot.First().IsWaterTile)
            {
                pathSnapshot.RemoveAt(0);
            }
            else
            {
                DLogger.Log($"The first tile in the given path being tested for water, {pathSnapshot.ToStringList()}, " +
                            $"was water and not land. This is unexpected behaviour; we will not be ignoring this tile" +
                            $" for this check.", ProcessTag.economy);
            }

            if (!pathSnapshot.Last().IsWaterTile)
            {
                pathSnapshot.RemoveAt(pathSnapshot.Count - 1);
            }
            else
            {
                DLogger.Log($"The last tile in the given path being tested for water, {pathSnapshot.ToStringList()}, " +
                            $"was water and not land. This is unexpected behaviour; we will not be ignoring this tile" +
                            $" for this check.", ProcessTag.economy);
            }
            
            return !pathSnapshot.Exists(location =>
                location.baseEnvironment != BaseEnvironments.BodyOfWater && location.GetTownAtLocation() == null);
        }

        public void SetTownsConnectedByWater(List<TownWaterConnection> connections)
        {
            // Replaces the whole list at once.
            townsConnectedByWater = connections;
        }

        public void AddWaterConnection(TownWaterConnection connection)
        {
            // Duplicates are ignored, and a null connection is logged instead of added.
            if (connection != null)
            {
                townsConnectedByWater.AddIfDistinct(connection);
            }
            else
            {
                DLogger.Error(427, $"Attempted adding a Null Connection to town {name}");
            }
        }

        /// <summary>Gets a list of towns within the broader area (not necessarily connected by roads), even if they are outside the scope of this instances MapRegion.</summary>
        public List<Town> GetNeighborTowns()
        {
            var towns = Game.Instance.world.GetTownsByHexDistance(this, Constants.nearbyTownsMaxDistance);

            // The distance query includes this town itself, so it is removed from the result.
            towns.Remove(this);

            return towns;
        }
        #endregion

        #region People in town methods

        public Character GetRandomPerson()
        {
            return utility.ChooseOne(npcs);
        }

        public Character GetRandomPersonByAge(int minAge = 16)
        {
            // Null when no NPC is at least minAge.
            var available = npcs.Where(x => x.GetAge() >= minAge).ToList();
            if (available.Count() == 0)
                return null;

            return utility.ChooseOne(available);
        }

        /// <summary>
        /// Picks an affluent NPC; if the town has none, generates a new NPC for this town and gives
        /// them 1,000,000 gold.
        /// </summary>
        public Character GetRandomNoble(System.Random random)
        {
            Character c;
            var nobles = npcs.Where(npc => npc.GetWealthLevel() == WealthLevel.Affluent).ToList();
            if (nobles.Count > 0)
                c = nobles.ChooseOne(random);
            else
            {
                c = Character.GenerateRandomNPC(random, this);
                c.inventory.AddGold(1000000, true);
            }

            return c;
        }

        public List<Character> GetBestAt(Stat skill, int count)
        {
            // Unemployed adults ranked by raw skill value, highest first.
            return GetUnemployed().OrderByDescending(x => x.GetRawStatValue(skill)).Take(count).ToList();
        }

        public Character GetBestAt(Stat skill)
        {
            // Picks at random among the top three; when there are no unemployed adults, a new NPC
            // is generated instead.
            var people = GetBestAt(skill, 3);

            if (!people.Any())
            {
                return Character.GenerateRandomNPC(utility.random, this);
            }

            return people.ChooseOne();
        }

        public Character GetRandomAdultUnassigned(int minAge = 16)
        {
            return GetUnemployed().Where(x => x.GetAge() >= minAge).ToList().ChooseOne();
        }

        public List<Character> GetUnemployed()
        {
            // Counts as unemployed: a null job, no job fact at all, or a self-employed job.
            return AdultNPCs.Where(x => HasEmptyJob(x) || HasNoJob(x) || IsSelfEmployed(x)).ToList();
        }

        private static bool HasEmptyJob(Character character)
        {
            return character.Has<Job>(Facts.job).AndIs(null);
        }

        private static bool HasNoJob(Character character)
        {
            return !character.Has<Job>(Facts.job);
        }

        private static bool IsSelfEmployed(Character character)
        {
            return character.Has<Job>(Facts.job).AndNot(null).And(job => job.IsSelfEmployed);
        }

        public Character GetRandomMan(int minAge = 16)
        {
            var m = npcs.Where(x => x.IsMale && x.GetAge() >= minAge);
            if (m.IsEmpty())
                return null;

            return utility.ChooseOne(m.ToList());
        }

        public Character GetRandomWoman(int minAge = 16)
        {
            var w = npcs.Where(x => x.IsFemale && x.GetAge() >= minAge);
            if (w.IsEmpty())
                return null;

            return utility.ChooseOne(w.ToList());
        }

        public List<Character> GetPeopleOfJob(Type jobType)
        {
            // Matches the exact type, so subclasses of the given job type are not included.
            return npcs.Where(npc => npc.Has<Job>(Facts.job)
                .AndNot(null)
                .And(job => job.GetType() == jobType)
            ).ToList();
        }

        #endregion

        #region Naming and tool tips

        public override string GetDisplayName()
        {
            return name;
        }

        public override string GetToolTip()
        {
            // An unvisited town shows the base location tooltip; a visited one shows full stats,
            // its buildings and the player's note.
            if (!visited)
                return base.GetToolTip();

            return GetVisitedTooltip();
        }

        private string GetVisitedTooltip()
        {
            StringBuilder tooltip = new StringBuilder();

            tooltip.AppendFormat("{0}\n{1}", Tag.TownName(name), size.ToString());
            if (walled)
                tooltip.Append(" - Walled");
            tooltip.AppendFormat("\nPopulation: {0:N0}", currentPopulation.ToString());
            tooltip.AppendFormat("\nUnrest: {0}%", unrest);
            tooltip.AppendFormat("\nEconomy: {0}", economy);
            tooltip.AppendFormat("\nMilitary: {0}", military);
            tooltip.AppendFormat("\nReputation {0} ({1})", ReputationAsText(reputation), reputation);
            tooltip.AppendFormat("\nWanted {0}%", Tag.GoodBadNumberReverseNoSymbol(wanted));

            // Lists buildings that are not houses, unless they are marked doNotDisplay.
            foreach (var building in NonHouseBuildings())
                if (!building.doNotDisplay)
                    tooltip.Append("\n\t" + building.name);

            if (lastVisit != null)
                tooltip.AppendFormat("\nLast visit:\n{0}", TimeUIText.GetAgeInLargestTimeUnit(Game.Instance.Now - lastVisit));

            tooltip.Append(GetPlayerNote());

            return tooltip.ToString();
        }

        /// <summary>
        /// Fills the town stats panel through messages: it is cleared first, then the title, stat
        /// rows, economy building rows, store rows and size are sent in that order.
        /// </summary>
        public override void DisplayLocationStats()
        {
            if (isDestroyed)
                return;

            Messenger.Broadcast(Events.ClearAllTownStatsData);

            Messenger<string>.Broadcast(Events.UpdateTownStatsTitle, name);

            var popChange = GetPopulationChange();
            // The change in parentheses appears only when the population differs from the oldest
            // history entry.
            var format = popChange == 0 ? "{0}" : "{0} {1}";
            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Population",
                string.Format(format, currentPopulation.ToString(), Tag.GoodBadNumberOrNothing(popChange, "").WrapParentheses()));
            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Unrest", unrest.ToString() + "%");
            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Economy",
                string.Format("{0} {1}", economy.ToString(), CurrentEconomyStateDescription().WrapParentheses()));
            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Military", GetMilitary().ToString());            
            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Wanted",
                string.Format("{0}%", Tag.GoodBadNumberReverseNoSymbol(wanted)));
            
            var temperature = World.locationDictionary[Position].GetAdjustedTemperature();
            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Temperature", temperature.ToString("N0") ?? "");

            var regardInfo = Game.Instance.player.GetTownRegardInfo(this);

            Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Esteem", regardInfo.regardPositive.ToString());

            // Raw and workshop buildings are grouped by their spaced type name, and a count is
            // shown only for duplicates: two mines show as "Mine: (2)".
            var buildingsGrouped =
                from n in Buildings.ToList().Where(x => !x.doNotDisplay && (x.buildingCategory == BuildingCategory.Raw || x.buildingCategory == BuildingCategory.Workshop))
                group n by n.GetType().Name.SpaceByCapitals()
                into grp
                select (Item: grp.Key, Count: grp.Count());

            var formattedOutput = "";
            foreach (var kp in buildingsGrouped)
            {
                if (kp.Count > 1)
                {
                    formattedOutput = $"{kp.Item}: {kp.Count.ToString().WrapParentheses()}";
                }
                else
                {
                    formattedOutput = $"{kp.Item}";
                }

                Messenger<string>.Broadcast(Events.AddTownStatsEconomyRow, formattedOutput);
            }

            foreach (var kp in Buildings.ToList().Where(x => x.buildingCategory == BuildingCategory.Service && !x.doNotDisplay))
            {
                Messenger<string>.Broadcast(Events.AddTownStatStoreRow, kp.GetType().Name.SpaceByCapitals());
            }

            Messenger<string>.Broadcast(Events.UpdateTownStatsSize, size.ToSpacedString());
        }

        /// <summary>
        /// Maps reputation to a label in bands of ten from 0 to 69, with -999 to -1 as Disliked and
        /// 70 to 9999 as Legendary; values outside these bands give "value error".
        /// </summary>
        public string ReputationAsText(float rep)
        {
            if (rep.Between(-999, -1)) return "Disliked";
            if (rep.Between(0, 9)) return "Unknown";
            if (rep.Between(10, 19)) return "Unsung";
            if (rep.Between(20, 29)) return "Recognised";
            if (rep.Between(30, 39)) return "Familiar";
            if (rep.Between(40, 49)) return "Well-known";
            if (rep.Between(50, 59)) return "Famous";
            if (rep.Between(60, 69)) return "Glorious";
            if (rep.Between(70, 9999)) return "Legendary";
            return "value error";
        }

        #endregion

        #region UI Text

        /// <summary>
        /// The text depends on direction: entering mentions avoiding tolls and being limited to the
        /// personal inventory, while leaving mentions baggage and animals left behind.
        /// </summary>
        public string SneakTooltip(bool entering = true)
        {
            var str = "enter";
            if (!entering) str = "leave";
            var sb = new StringBuilder();
            sb.Append(Tag.Title(name));
            sb.AppendFormat($"\n<style=skill>{Stat.Stealth.ToString()} Skill: {(SneakDifficulty)}</style>");
            sb.AppendFormat($"\n<style=success>Success:</style> {str.Capitalize()} the town.");
            sb.AppendFormat($"\n<style=fail>Failure:</style> Caught by the guards.");
            if (entering)
                sb.Append(
                    "\nSneaking into a town avoids tolls and being spotted by the guards, but limits inventory access to only your personal inventory.");
            else
                sb.Append(
                    "\nSneaking out of a town avoids being spotted by the guards, but leaves behind any baggage and animals.");
            return sb.ToString();
        }

        public string ClimbTooltip(bool entering = true)
        {
            var str = "enter";
            if (!entering) str = "leave";
            
            var sb = new StringBuilder();
            sb.Append(Tag.Title(name));
            sb.AppendFormat($"\n<style=skill>{Stat.Climb.ToString()} Skill: {(ClimbWallDifficulty)}</style>");
            // The night note matches the value of 4 passed to the check in CompleteClimb.
            if (!Game.Instance.Now.IsSunUp())                          
                sb.AppendFormat($"\n\t'Cover of Darkness' {Tag.GoodBadNumber(4f)} to climb the wall at night.");
            sb.AppendFormat($"\n<style=success>Success:</style> {str.Capitalize()} the town.");
            sb.AppendFormat($"\n<style=fail>Failure:</style> Caught by the guards.");
            if (entering)
                sb.Append(
                    "\nClimbing over the wall avoids tolls and being spotted by the guards, but is a crime and limits inventory access to only your personal inventory.");
            else
                sb.Append(
                    "\nClimbing over the wall avoids being spotted by the guards, but is a crime and leaves behind any baggage and animals.");
            return sb.ToString();
        }

        public string ImportsData()
        {
            var s = new StringBuilder();
            // Each tag gets its own prefix, separated by commas: [Grain, Wood] gives "Imports:
            // Grain, Imports: Wood".
            var i = 0;
            foreach (var tag in imports)
            {
                i++;
                if (i >= 2)
                    s.Append(", ");
                s.AppendFormat("Imports: {0}", tag);
            }

            return s.ToString();
        }

        public string ExportsData()
        {
            var s = new StringBuilder();
            var i = 0;
            foreach (var tag in exports)
            {
                i++;
                if (i >= 2)
                    s.Append(", ");
                s.AppendFormat("Exports :{0}", tag);
            }

            return s.ToString();
        }

        public StringBuilder OutputTownHeader()
        {
            // Debug header: a name banner, needs, sales, road-connected towns and any unsafe
            // hexes.
            var sb = new StringBuilder($"\n\n\n\n************************************ {name} **********************************");

            sb.Append($"\nWe need: {ImportsData()}");
            sb.Append($"\nWe sell: {ExportsData()}");

            sb.AppendFormat("\nConnected Towns by road: ");
            foreach (var town in GetTownsConnectedByRoads()) sb.AppendFormat("{0}, ", town.name);

            if (unsafeHexes.Count > 0)
            {
                sb.AppendFormat("\nUnsafe Hexes: {0}", unsafeHexes.Count);
                foreach (var hex in unsafeHexes) sb.AppendFormat("\n\t{0}", hex);
            }

            return sb;
        }

        public string OutputState()
        {
            // Debug dump that adds buildings other than homes, non-empty households and graveyard
            // entries to the header.
            var sb = OutputTownHeader();

            sb.Append("\n\n===== BUILDINGS =====");

            foreach (var building in Buildings)
                if (!(building is Home))
                    sb.AppendFormat("\n{0}", building.Output());

            sb.Append("\n===== HOUSEHOLDS =====");
            foreach (var h in HouseholdsNonEmpty) sb.Append(h.Output());

            sb.Append("\n===== Dead =====");
            foreach (var body in graveyard) sb.Append(body.GetDescription() + "\n");

            return sb.ToString();
        }


        #endregion

        #region MasterAudio
        /// <summary>
        /// Quarter-second fades for town ambience.
        /// </summary>
        private const float AmbienceFadeInTime = 0.25f;
        private const float AmbienceFadeOutTime = 0.25f;

        public override string GetLocationAudioID()
        {
            return TownAmbiance[size].audioID;
        }

        /// <summary>
        /// Medium ambience is shared by small and large towns, and large ambience by both city
        /// sizes.
        /// </summary>
        private readonly Dictionary<TownSize, FadableAudioData> TownAmbiance = new()
        {
            {TownSize.Village, new FadableAudioData("AMB_Town_TownView_Smll", AmbienceFadeInTime, AmbienceFadeOutTime)},
            {TownSize.SmallTown, new FadableAudioData("AMB_Town_TownView_Med", AmbienceFadeInTime, AmbienceFadeOutTime)},
            {TownSize.LargeTown, new FadableAudioData("AMB_Town_TownView_Med", AmbienceFadeInTime, AmbienceFadeOutTime)},
            {TownSize.SmallCity, new FadableAudioData("AMB_Town_TownView_Lrg", AmbienceFadeInTime, AmbienceFadeOutTime)},
            {TownSize.LargeCity, new FadableAudioData("AMB_Town_TownView_Lrg", AmbienceFadeInTime, AmbienceFadeOutTime)}
        };

        public override FadableAudioData PlayLocationAudio(string audioID)
        {
            //This function is made to be override-able for all Location Types. 
            var fadeOutAudio = TownAmbiance[size];
            fadeOutAudio.soundResult = MasterAudio.PlaySound(fadeOutAudio.audioID);
            fadeOutAudio.soundResult.ActingVariation.FadeToVolume(1, fadeOutAudio.fadeInTime);
            return fadeOutAudio;
        }

        /// <summary>
        /// Towns have no overlay ambience: both overlay methods return empty lists.
        /// </summary>
        public override List<string> GetLocationAudioOverlayIDs()
        {
            return new List<string>();
        }

        public override List<FadableAudioData> PlayLocationOverlayAudio(List<string> audioIDs)
        {
            return new List<FadableAudioData>();
        }
        #endregion
    }
}
