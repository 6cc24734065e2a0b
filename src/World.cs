/*
 * Holds the whole game map: every hex, town, ruin, lair, storm, moon and region, plus coordinate
 * dictionaries that most lookups go through in place of scanning the lists. Distance and neighbor
 * queries combine HexMapUtility ranges with those dictionaries, and path costs come from AStar
 * paths summed step by step. Trade sourcing tries the needing town's own buildings first and then
 * the nearest other town, using a tag-to-building map built once on first use. Weather runs on two
 * timers: OnPassTime moves, spawns and expires storms and then recomputes rain, while
 * HandleWeatherChanges switches between a neutral state and one of three temperature fronts.
 * Saving goes through DataRow, where Extract builds a shell World with scalar fields and
 * FillReference then resolves the saved ids into the lists and dates.
 */
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage
{
    public class World : ISaveable
    {
        /// <summary>
        /// OnPassTime moves storms each tick, and MoveStorms drops any storm that drifts onto
        /// coordinates with no entry in locationDictionary. RemoveExpiredStorms drops the ones
        /// whose ShouldExpire is true.
        /// </summary>
        public List<Storm> storms = new List<Storm>();
        public List<Location> locations = new List<Location>();
        public List<Town> towns = new List<Town>();
        public List<TownRuins> townRuins = new List<TownRuins>();
        public List<Lair> lairs = new List<Lair>();
        public List<Moon> moons = new List<Moon>();
        public List<Region> regions = new List<Region>();

        public Dictionary<RaceType, Race> races = new Dictionary<RaceType, Race>();
        /// <summary>
        /// Each access filters races.Values again and returns a new list, and so do the two
        /// properties below. Adding to or removing from a returned list does not change races, and
        /// calling them inside a loop rebuilds the list every time.
        /// </summary>
        public List<Race> MonsterRaces => races.Values.Where(x => x.isMonster).ToList();

        public List<Race> MonsterPrimaryRaces => MonsterRaces.Where(x => x.isPrimary).ToList();

        public List<Race> MonsterSecondaryOnlyRaces => races.Values.Where(x => x.isMonster && !x.isPrimary).ToList();

        /// <summary>
        /// Read only by GetWorldInfoString, which works on a copy, so this list keeps all eight
        /// names.
        /// </summary>
        private List<string> houseNames = new List<string>() { "Wardos", "Simor", "Jakablar", "Elhessa", "Orrandor", "Nandon", "Kastala", "Lundarin" };
        /// <summary>
        /// Saved in DataRow. Extract creates a random GUID string when the saved seed is null or
        /// empty, so a loaded World always has a non-empty seed.
        /// </summary>
        public string seed;

        /// <summary>
        /// GetLocationAtCoordinates, GetLandmass, GetHexFromDirection and the storm methods index
        /// this dictionary directly. For coordinates with no entry they throw KeyNotFoundException
        /// instead of returning null.
        /// </summary>
        public Dictionary<Vector2Int, Location> locationDictionary = new Dictionary<Vector2Int, Location>();

        /// <summary>
        /// Only RefillDictionaries fills the town and ruins dictionaries in this class. AddLair and
        /// RemoveLair also keep lairDictionary in step with lairs. GetTown and GetRuins return null
        /// on a miss instead of throwing.
        /// </summary>
        public Dictionary<Vector2Int, Town> townDictionary = new Dictionary<Vector2Int, Town>();
        public Dictionary<Vector2Int, TownRuins> townRuinsDictionary = new Dictionary<Vector2Int, TownRuins>();
        public Dictionary<Vector2Int, Lair> lairDictionary = new Dictionary<Vector2Int, Lair>();

        /// <summary>
        /// UpdateWeatherFront picks from these three values. A currentWeatherFront of 0 marks the
        /// neutral state that HandleWeatherChanges returns to between fronts. GetWeatherFrontTemp
        /// reads it, and it is saved and restored through DataRow.
        /// </summary>
        private readonly List<float> weatherFronts = new List<float> { Constants.weatherColdFront, Constants.weatherTemperateFront, Constants.weatherHeatFront };
        private float currentWeatherFront;

        /// <summary>
        /// Twelve entries with January first. ApplyWeatherFrontToLocations indexes this list with
        /// date.Month - 1, so a month must be between 1 and 12.
        /// </summary>
        [Design]
        public List<int> seasonTemperatureModifiers = new List<int> {
            Constants.januaryTempModifier,Constants.februaryTempModifier,Constants.marchTempModifier,
            Constants.aprilTempModifier,Constants.mayTempModifier,Constants.juneTempModifier,
            Constants.julyTempModifier,Constants.augustTempModifier,Constants.septemberTempModifier,
            Constants.octoberTempModifier,Constants.novemberTempModifier,Constants.decemberTempModifier
        };

        /// <summary>
        /// CreateStormIfAvailable compares storms.Count against the entry for the current season. A
        /// season without an entry here would make that lookup throw.
        /// </summary>
        [Design]
        public Dictionary<Season, int> seasonMaxStormCount = new Dictionary<Season, int>
        {
            {Season.Spring,Constants.maxSpringStorms},
            {Season.Summer,Constants.maxSummerStorms},
            {Season.Fall,Constants.maxFallStorms},
            {Season.Winter,Constants.maxWinterStorms},
        };

        /// <summary>
        /// Both stay null until the first front change or storm. Once set, they are saved as
        /// WorldDate rows, and a null date is stored as id 0.
        /// </summary>
        private WorldDate lastFrontChange;
        private WorldDate lastStormCreated;

        public Vector2Int worldSize;
        public string name;
        public Color color;

        /// <summary>
        /// Points east in world space by default. MoveStorms uses it for storms over hexes whose
        /// localWind is zero. It is saved as two floats and rebuilt in Extract.
        /// </summary>
        public Vector2 windDirection;

        public WorldDate startDate;
        /// <summary>
        /// RefreshWeatherFront uses this date when no front change has happened yet. The storm and
        /// front code reads Game.Instance.Now instead.
        /// </summary>
        public WorldDate now;

        /// <summary>
        /// Prefers the HUD's map UI while a HUDController exists. Otherwise it falls back to a
        /// scene search; the true argument makes FindObjectOfType include inactive objects. Every
        /// call without a HUD repeats that search.
        /// </summary>
        public HexMapUI HexMapUI
        {
            get
            {
                if (HUDController.Instance != null)
                {
                    return HUDController.Instance.hexMapUI;
                }
                return UnityEngine.Object.FindObjectOfType<HexMapUI>(true);
            }
        }

        /// <summary>
        /// Filled once from GenerateBuildingsForNeed the first time BuildingsForNeed is read, and
        /// never rebuilt afterwards.
        /// </summary>
        private Dictionary<ItemTag, List<BuildingType>> buildingsForNeed;

        private Dictionary<ItemTag, List<BuildingType>> BuildingsForNeed
        {
            get
            {
                if (buildingsForNeed == null)
                {
                    buildingsForNeed = GenerateBuildingsForNeed();
                }
                return buildingsForNeed;
            }
        }

        /// <summary>
        /// The only constructor. Extract also goes through it and then overwrites windDirection
        /// with the saved value.
        /// </summary>
        public World()
        {
            windDirection = new Vector2(1f, 0);
        }

        /// <summary>
        /// Filled on first read from the locations whose environment is BodyOfWater. Nothing here
        /// clears it, so hexes added to locations later, or whose environment changes later, are
        /// not reflected in it.
        /// </summary>
        private List<Location> _waterTiles;

        public List<Location> waterTiles
        {
            get
            {
                if (_waterTiles == null)
                {
                    _waterTiles = locations.Where(l => l.Environment.environment == BaseEnvironments.BodyOfWater).ToList();
                }
                return _waterTiles;
            }
        }

        /// <summary>
        /// A null location gives false because of the null-conditional call.
        /// </summary>
        public bool IsTownAtLocation(Location location)
        {
            return location?.GetTownAtLocation() != null;
        }

        #region Cache

        /// <summary>
        /// Rebuilds all coordinate lookups from the lists, for example after loading. Town hexes
        /// are kept out of locationDictionary and live only in townDictionary, and town ruins only
        /// in townRuinsDictionary. Two entries at the same coordinates in one list make Add throw.
        /// </summary>
        public void RefillDictionaries()
        {
            locationDictionary.Clear();
            townDictionary.Clear();
            townRuinsDictionary.Clear();
            lairDictionary.Clear();
            locations.ForEach(x =>
            {
                if (!x.isTown && x is not TownRuins)
                { locationDictionary.Add(new Vector2Int(x.x, x.y), x); }
            }
            );
            towns.ForEach(x => townDictionary.Add(new Vector2Int(x.x, x.y), x));
            townRuins.ForEach(x => townRuinsDictionary.Add(new Vector2Int(x.x, x.y), x));
            lairs.ForEach(x => lairDictionary.Add(new Vector2Int(x.x, x.y), x));
        }

        /// <summary>
        /// For each town, takes its top-level hex and deletes every resource on it, logging each
        /// removal under ProcessTag.World.
        /// </summary>
        public void RemoveResourcesFromTownHexes() //fixing a bug where on some initial seeds towns were put on top of higher resource spawning locations
        {
            foreach (var town in towns)
            {
                var hex = town.GetTopLevelLocation();
                if (hex.resources.IsEmpty() == false) //resources were spawned on a town hex
                {
                    // Iterates a ToList copy because RemoveResource changes hex.resources during
                    // the loop.
                    foreach (var resource in hex.resources.ToList())
                    {
                        DLogger.Log($"Location {hex} has town {town} and thus must not contain any resources. Removing resource {resource} from it.", ProcessTag.World);

                        hex.RemoveResource(resource);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the lair decorations still left on the hexes of destroyed lairs.
        /// </summary>
        [ForBackwardsCompatabilityWith(0, 2, 14, "October 19 2023")]
        public void RemoveDestroyedLairDecorations()
        {
            // Takes the destroyed lairs from the global Lairs registry, not from this.lairs. It
            // matches each one to the entry in locations with the same x and y, then removes that
            // hex's lair decorations.
            foreach (var location in Lairs.GetAllLairs().Where(l => l.destroyed).ToList().Select(l => this.locations.Find(x => x.x == l.x && x.y == l.y)).ToList())
            {
                location.RemoveLairLocationDecorations();
            }
        }

        #endregion Cache

        /// <summary>
        /// Adds one Fishery per chosen species. A d20 roll of 1 to 12 gives one fishery, 13 to 18
        /// gives two, and 19 or 20 gives three.
        /// </summary>
        public void AddFishResource(List<FishSpecies> allowedSpecies, Location location)
        {
            var numberOfResourcesToAdd = 1;
            var roll = utility.d20(); //13 or more get 2 fisheries

            if (roll >= 13) numberOfResourcesToAdd = 2;
            if (roll >= 19) numberOfResourcesToAdd = 3;

            // Caps the count at the number of species offered. An empty list adds nothing, and a
            // roll of 19 with two species adds two.
            if (numberOfResourcesToAdd > allowedSpecies.Count)
                numberOfResourcesToAdd = allowedSpecies.Count;

            for (int i = 0; i < numberOfResourcesToAdd; i++)
            {
                var species = utility.ChooseOneWeighted(allowedSpecies);
                location.AddResource(new Fishery(species, location));
                // Removes the chosen species from the caller's list so that no species is picked
                // twice. This changes the list that was passed in.
                allowedSpecies.Remove(species);
            }
        }

        #region Distance Utilities

        /// <summary>
        /// Converts the start hex to its position on the terrain tilemap and offsets it by
        /// direction scaled by the cell size. For example, (1, 0) moves one cell width. It then
        /// maps that point back to a cell. A cell with no locationDictionary entry throws.
        /// </summary>
        public Location GetHexFromDirection(Location startingLocation, Vector2 direction)
        {
            var point = (Vector2)HexMapUI.Get3dPositionOfLocationHexLayer(startingLocation, HexMapLayer.Terrain) + direction * (Vector2)HexMapUI.terrain.cellSize;
            var pos = HexMapUI.terrain.WorldToCell(point);
            return locationDictionary[new Vector2Int(pos.x, pos.y)];
        }

        /// <summary>
        /// Runs a full FindPath for each town, so its cost grows with the number of towns.
        /// Unreachable towns cost 99999 and are left out unless travelDistance is at least that
        /// large.
        /// </summary>
        public List<Town> GetTownsByTravelTimeDistance(Location startLocation, int travelDistance)
        {
            var towns = new List<Town>();

            foreach (var town in this.towns)
            {
                var travelTime = CalculateWeightOfPath(startLocation, town);
                if (travelTime <= travelDistance)
                {
                    towns.Add(town);
                }
            }
            return towns;
        }

        /// <summary>
        /// Checks every coordinate in range against townDictionary, so the result is only as
        /// current as that dictionary.
        /// </summary>
        public List<Town> GetTownsByHexDistance(Location location, int hexes)
        {
            var towns = new List<Town>();

            var positions = HexMapUtility.GetHexesInRange(location.Position, hexes);
            foreach (var position in positions)
            {
                if (townDictionary.ContainsKey(position))
                {
                    towns.Add(townDictionary[position]);
                }
            }

            return towns;
        }

        /// <summary>
        /// Sorts the towns of Game.Instance.world, not this instance, by DistanceTo and keeps the
        /// first n. OrderBy is stable, so tied towns keep their list order, and an n larger than
        /// the count returns every town.
        /// </summary>
        public List<Town> GetNearestTowns(Location location, int n)
        {
            return Game.Instance.world.towns.OrderBy(town =>
            {
                return town.DistanceTo(location);
            }).Take(n).ToList();
        }

        #endregion Distance Utilities

        #region Trade Stuff

        /// <summary>
        /// Creates one prototype per BuildingType and records, for each ItemTag, which building
        /// types list that tag in produces.
        /// </summary>
        public Dictionary<ItemTag, List<BuildingType>> GenerateBuildingsForNeed()
        {
            var result = new Dictionary<ItemTag, List<BuildingType>>();
            List<Building> allBuildings = new List<Building>();

            var buildingTypes = Enum.GetValues(typeof(BuildingType)).Cast<BuildingType>().ToList();
            var itemTags = Enum.GetValues(typeof(ItemTag)).Cast<ItemTag>().ToList();

            foreach (var buildingType in buildingTypes)
            {
                // Types for which GetBuildingInstance returns null are skipped, so they never
                // appear as producers.
                Building building = Building.GetBuildingInstance(buildingType, true);

                if (building != null)
                    allBuildings.Add(building);
            }

            //create pairs of itemTag<->BuildingTypes
            foreach (var tag in itemTags)
            {
                var value = allBuildings.Where(building => building.produces.Contains(tag)).Select(building => building.buildingType).ToList();

                // Every ItemTag gets a key, even when no building makes it. For those tags the
                // list is empty, and BuildingsForNeed[need] does not throw for any defined tag.
                result.Add(tag, value);
            }

            return result;
        }

        /// <summary>
        /// Returns null when the town has no building type that produces need. Otherwise it returns
        /// a local source with distance 0. GetTradeSource relies on that null to fall back to
        /// GetRemoteSource.
        /// </summary>
        public TradeSource GetLocalSource(System.Random random, Town town, ItemTag need)
        {
            var tradeSource = new TradeSource();

            //find if there's a building that produces need
            var buildingOptions = BuildingsForNeed[need].Where(building => town.buildingTypes.Contains(building)).ToList();

            if (buildingOptions.None())
            {
                //can't source locally, don't fill out trade source

                return null;
            }

            var sourceBuilding = buildingOptions.Take(random); ;

            tradeSource.isLocal = true;
            tradeSource.distance = 0; // 0 distance for local
            tradeSource.town = town;
            tradeSource.tag = need;

            tradeSource.buildingType = sourceBuilding;

            // The building instance is looked up only when the town has the buildings fact.
            // Otherwise tradeSource.building stays unset and only buildingType identifies the
            // source.
            if (town.Have(Facts.buildings))
            {
                var building = town.Buildings.FirstOrDefault(x => x.buildingType == sourceBuilding);
                tradeSource.building = building;
            }

            return tradeSource;
        }

        /// <summary>
        /// Finds the nearest other town that has any building producing need and picks one of that
        /// town's matching building types. It returns null when no other town qualifies.
        /// </summary>
        public TradeSource GetRemoteSource(System.Random random, Town currentTown, ItemTag need)
        {
            var tradeSource = new TradeSource();

            //find if there's a town that has a building that produces need
            var remoteTowns = Game.Instance.world.towns.ToList();
            // Works on a copy so that removing the asking town does not change the world's towns
            // list.
            remoteTowns.Remove(currentTown);

            var possibleBuildings = BuildingsForNeed[need];
            var townOptions = remoteTowns.Where(town => town.buildingTypes.ContainsAny(possibleBuildings)).ToList();

            if (townOptions.None())
            {
                //no towns have this building, potential source for feature

                return null;
            }

            //calculate the nearest town
            var sourceTown = townOptions.First();

            // A linear scan for the smallest DistanceTo. A later town replaces the current pick
            // only when strictly closer, so ties keep the earlier town in list order.
            var shortestDistance = currentTown.DistanceTo(sourceTown);
            for (int i = 1; i < townOptions.Count; i++)
            {
                var dist = currentTown.DistanceTo(townOptions[i]);
                if (dist < shortestDistance)
                {
                    shortestDistance = dist;
                    sourceTown = townOptions[i];
                }
            }

            var sourceBuildingOptions = possibleBuildings.Where(building => sourceTown.buildingTypes.Contains(building)).ToList();
            if (sourceBuildingOptions.None())
            {
                //this can happen if we calculated the nearest town before checking whether the remote town has the building
                return null;
            }
            var sourceBuilding = sourceBuildingOptions.Take(random);

            tradeSource.isLocal = false;
            tradeSource.distance = shortestDistance;
            tradeSource.town = sourceTown;
            tradeSource.tag = need;
            tradeSource.buildingType = sourceBuilding;

            if (sourceTown.Have(Facts.buildings))
            {
                var building = sourceTown.Buildings.FirstOrDefault(x => x.buildingType == sourceBuilding);
                tradeSource.building = building;
            }

            return tradeSource;
        }

        /// <summary>
        /// Returns the local source when one exists, otherwise the remote one. It is null only when
        /// neither the town itself nor any other town can produce the tag.
        /// </summary>
        public TradeSource GetTradeSource(System.Random random, Town town, ItemTag tag)
        {
            var routeHex = GetLocalSource(random, town, tag);
            if (routeHex == null)
            {
                routeHex = GetRemoteSource(random, town, tag);
            }

            return routeHex;
        }

        #endregion Trade Stuff

        #region Pathfinding

        /// <summary>
        /// Resolves both ends through GetLocationAtCoordinates, so the search runs between the
        /// terrain hexes at those coordinates, even when start or end is a town or lair. Every rule
        /// passed in is forwarded to AStar.
        /// </summary>
        public List<Location> FindPath(Location start, Location end, params AStarRules[] rules)
        {
            AStar pathfinding = new AStar();
            List<Location> path = new List<Location>();

            var e = GetLocationAtCoordinates(end.x, end.y);
            var s = GetLocationAtCoordinates(start.x, start.y);
            // When both ends resolve to the same hex, the path is that single hex and AStar is not
            // run.
            if (e == s) return new List<Location>() { e };

            var destination = new AStarNodeHexLocation(null, null, 0, e);
            AStarNodeHexLocation start_node = new AStarNodeHexLocation(null, destination, 0, s);

            pathfinding.FindPath(start_node, destination, rules.ToList());
            // No path gives null, not an empty list. CalculateWeightOfPath checks for that null.
            if (pathfinding.Solution.Count == 0) return null;

            for (int i = 0; i < pathfinding.Solution.Count; i++)
            {
                AStarNodeHexLocation nodeLocation = (AStarNodeHexLocation)pathfinding.Solution[i];
                path.Add(nodeLocation.location);
            }

            return path;
        }


        /// <summary>
        /// Unlike FindPath, this returns an empty list when AStar finds no solution, and it applies
        /// no rules.
        /// </summary>
        public List<Location> FindWaterPath(Location start, Location end)
        {
            AStar pathfinding = new AStar();
            List<Location> path = new List<Location>();

            var destination = new AStarNodeWaterLocation(null, null, 0, GetLocationAtCoordinates(end.x, end.y));
            AStarNodeWaterLocation start_node = new AStarNodeWaterLocation(null, destination, 0, GetLocationAtCoordinates(start.x, start.y));


            pathfinding.FindPath(start_node, destination, 1000);

            if (pathfinding.Solution.Count > 0)
            {
                for (int i = 0; i < pathfinding.Solution.Count; i++)
                {
                    AStarNodeHexLocation nodeLocation = (AStarNodeHexLocation)pathfinding.Solution[i];
                    path.Add(nodeLocation.location);
                }
            }

            return path;
        }

        /// <summary>
        /// Combines FindPath with GetTravelCostOfPath. 99999 stands for an unreachable target, so
        /// callers comparing costs treat that target as very far away.
        /// </summary>
        public float CalculateWeightOfPath(Location fromLocation, Location toLocation)
        {
            float cost;
            List<Location> path = FindPath(fromLocation, toLocation);
            if (path != null)
            {
                cost = GetTravelCostOfPath(path);
            }
            else
            {
                cost = 99999f;
            }
            return cost;
        }

        /// <summary>
        /// Sums the cost of entering each hex from the one before it. For a path A, B, C the result
        /// is B.GetTravelCost(A) + C.GetTravelCost(B). A path of zero or one hex costs 0.
        /// </summary>
        public float GetTravelCostOfPath(List<Location> path)
        {
            if (path.Count <= 1)
                return 0;

            float cost = 0;
            Location previousLocation = path.First();
            for (int i = 1, n = path.Count; i < n; i++)
            {
                Location location = path[i];
                cost += location.GetTravelCost(previousLocation);
                previousLocation = location;
            }

            return cost;
        }

        #endregion Pathfinding

        /// <summary>
        /// Out-of-range coordinates give null. In-range coordinates with no entry in
        /// locationDictionary throw KeyNotFoundException. In a 10×8 world, (10, 3) returns null.
        /// </summary>
        public Location GetLocationAtCoordinates(int x, int y)
        {
            if (x < 0 || x >= worldSize.x)
            {
                return null;
            }
            if (y < 0 || y >= worldSize.y)
            {
                return null;
            }
            var key = new Vector2Int(x, y);
            return locationDictionary[key];
        }

        /// <summary>
        /// Searches in a fixed order: towns, lairs, buildings inside towns, then all locations. The
        /// first name match wins, so a town hides any hex or building with the same name.
        /// </summary>
        public Location GetLocationFromName(string name)
        {
            Town town = towns.Where(x => x.name == name).FirstOrDefault();
            if (town != null)
                return town;

            Lair lair = lairs.Where(x => x.name == name).FirstOrDefault();
            if (lair != null)
                return lair;

            Building building = towns.SelectMany(x => x.Buildings).Where(x => x.name == name).FirstOrDefault();
            if (building != null)
                return building;

            return locations.Where(x => x.name == name).FirstOrDefault();
        }

        #region Towns

        public Town GetTown(int x, int y)
        {
            return GetTown(new Vector2Int(x, y));
        }

        /// <summary>
        /// Returns null when no town is registered at that coordinate.
        /// </summary>
        public Town GetTown(Vector2Int hexLocation)
        {
            Town town = null;

            if (townDictionary.ContainsKey(hexLocation))
            {
                town = townDictionary[hexLocation];
            }

            return town;
        }

        /// <summary>
        /// Picks the town with the smallest cube hex distance, not travel cost. Ties go to the
        /// earlier town in the towns list.
        /// </summary>
        public Town GetClosestTown(Location location)
        {
            return this.GetClosest(location, this.towns);
        }

        #endregion Towns

        #region Ruins

        public TownRuins GetRuins(int x, int y)
        {
            return GetRuins(new Vector2Int(x, y));
        }

        /// <summary>
        /// Returns null when townRuinsDictionary has no entry there.
        /// </summary>
        public TownRuins GetRuins(Vector2Int hexLocation)
        {
            TownRuins ruins = null;

            if (townRuinsDictionary.ContainsKey(hexLocation))
            {
                ruins = townRuinsDictionary[hexLocation];
            }

            return ruins;
        }

        #endregion Ruins

        #region Lairs

        /// <summary>
        /// Appends to the list and registers the coordinates. A second lair at the same coordinates
        /// makes Dictionary.Add throw after the list has already grown.
        /// </summary>
        public void AddLair(Lair l)
        {
            this.lairs.Add(l);
            this.lairDictionary.Add(new Vector2Int(l.x, l.y), l);
        }

        public void RemoveLair(Lair l)
        {
            this.lairs.Remove(l);
            // Null is passed for hexes that hold no lair; there is no entry to clear then.
            if (l == null)
            {
                return;
            }
            var key = new Vector2Int(l.x, l.y);
            // Deletes the entry only if it still points to this exact lair, so a different lair
            // registered at the same coordinates stays.
            if (this.lairDictionary.TryGetValue(key, out var existing) && existing == l)
            {
                this.lairDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Falls back to the global lair list for lairs missing from lairDictionary. RemoveLair
        /// also clears the dictionary entry for the removed lair.
        /// </summary>
        public Lair GetLair(int x, int y)
        {
            Lair lair = null;

            Vector2Int key = new Vector2Int(x, y);

            if (lairDictionary.ContainsKey(key))
            {
                lair = lairDictionary[key];
            }

            if (lair == null)
            {
                lair = Lairs.GetAllLairs().Find(l => l.x == x && l.y == y);
            }

            return lair;
        }

        /// <summary>
        /// Reads only lairDictionary, with no fallback to the Lairs registry, so it can miss lairs
        /// that GetLair would find.
        /// </summary>
        public List<Lair> GetLairsWithinXHexes(Location location, int hexes)
        {
            var lairs = new List<Lair>();

            var positions = HexMapUtility.GetHexesInRange(location.Position, hexes);
            foreach (var position in positions)
            {
                if (lairDictionary.ContainsKey(position))
                {
                    lairs.Add(lairDictionary[position]);
                }
            }

            return lairs;
        }

        #endregion Lairs

        #region Neighbors

        /// <summary>
        /// Drops coordinates that are outside the world bounds. In-bounds coordinates without an
        /// entry still throw inside GetLocationAtCoordinates.
        /// </summary>
        public List<Location> GetLocations(List<Vector2Int> mapLocations)
        {
            List<Location> locations = new List<Location>();

            foreach (Vector2Int location in mapLocations)
            {
                Location hex = GetLocationAtCoordinates(location.x, location.y);
                if (hex != null)
                {
                    locations.Add(hex);
                }
            }

            return locations;
        }

        /// <summary>
        /// Only top-level hexes, those without a ParentLocation, are considered.
        /// </summary>
        public List<Location> GetInhabitableAndAvailableLocations()
        {
            return locations.Where(x => x.ParentLocation == null).Where(x => x.IsInhabitableAndAvailable()).ToList();
        }

        /// <summary>
        /// Covers the up to six hexes around origin. For each coordinate it may add both the
        /// terrain hex and a town, so the result can be longer than six.
        /// </summary>
        public List<Location> GetNeighbors(Location origin)
        {
            var hexes = HexMapUtility.GetHexesInRange(new Vector2Int(origin.x, origin.y), 1);
            var neighbors = new List<Location>();
            var x = new Vector2Int(origin.x, origin.y);
            // GetHexesInRange includes the centre, so origin is removed before the loop.
            hexes.Remove(x);

            foreach (Vector2Int hex in hexes)
            {
                Location l = GetLocationAtCoordinates(hex.x, hex.y);

                if (l != null)
                {
                    neighbors.Add(l);
                }

                Location town = GetTown(hex.x, hex.y);
                if (town != null)
                {
                    neighbors.Add(town);
                }
            }

            return neighbors;
        }

        /// <summary>
        /// Tests five directions in turn and returns SouthWest when none matches. A hex that is not
        /// adjacent at all is therefore also reported as SouthWest.
        /// </summary>
        public HexDirection GetDirectionOfNeighbor(Location location, Location neighbor)
        {
            if (IsNeighborInDirection(location, neighbor, HexDirection.NorthEast))
            {
                return HexDirection.NorthEast;
            }
            if (IsNeighborInDirection(location, neighbor, HexDirection.NorthWest))
            {
                return HexDirection.NorthWest;
            }
            if (IsNeighborInDirection(location, neighbor, HexDirection.West))
            {
                return HexDirection.West;
            }
            if (IsNeighborInDirection(location, neighbor, HexDirection.East))
            {
                return HexDirection.East;
            }
            if (IsNeighborInDirection(location, neighbor, HexDirection.SouthEast))
            {
                return HexDirection.SouthEast;
            }
            return HexDirection.SouthWest;
        }

        /// <summary>
        /// Compares coordinates rather than references, so a town on the neighboring hex matches as
        /// well as the terrain hex.
        /// </summary>
        private bool IsNeighborInDirection(Location location, Location neighbor, HexDirection hexDirection)
        {
            var potential = GetNeighborByDirection(location, hexDirection);
            if (potential != null && potential.Position.x == neighbor.Position.x && potential.Position.y == neighbor.Position.y)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Off-map neighbors give null through the bounds check in GetLocationAtCoordinates.
        /// </summary>
        public Location GetNeighborByDirection(Location location, HexDirection hexDirection)
        {
            Vector2Int hex = HexMapUtility.GetNeighbor(location.Position, hexDirection);
            return GetLocationAtCoordinates(hex.x, hex.y);
        }

        #endregion Neighbors

        #region Locations

        /// <summary>
        /// Uses integer division, so a 9×7 world gives the hex at (4, 3).
        /// </summary>
        public Location GetLocationAtCenter()
        {
            return GetLocationAtCoordinates(worldSize.x / 2, worldSize.y / 2);
        }

        /// <summary>
        /// Walks every coordinate in range and, depending on the flags, adds the terrain hex, the
        /// town and the lair found there. One coordinate can therefore add up to three entries, and
        /// off-map coordinates are skipped.
        /// </summary>
        public List<Location> GetLocationsInRange(Location origin, int distance, bool includeTowns = false, bool includeLairs = false, bool includeHexLocations = true)
        {
            var hexes = HexMapUtility.GetHexesInRange(origin.Position, distance);
            var locations = new List<Location>();

            foreach (Vector2Int hex in hexes)
            {
                if (includeHexLocations)
                {
                    Location location = GetLocationAtCoordinates(hex.x, hex.y);
                    if (location != null)
                    {
                        locations.Add(location);
                    }
                }

                if (includeTowns)
                {
                    Location town = GetTown(hex.x, hex.y);
                    if (town != null)
                    {
                        locations.Add(town);
                    }
                }

                if (includeLairs)
                {
                    Location lair = GetLair(hex.x, hex.y);
                    if (lair != null)
                    {
                        locations.Add(lair);
                    }
                }
            }

            return locations;
        }

        /// <summary>
        /// Removes everything within minDistance from everything within maxDistance, leaving a band
        /// around origin. Only terrain hexes are included, and Except also drops any duplicates.
        /// </summary>
        public List<Location> GetLocationsInRange(Location origin, int minDistance, int maxDistance)
        {
            List<Location> outer = GetLocationsInRange(origin, maxDistance);
            List<Location> inner = GetLocationsInRange(origin, minDistance);

            return outer.Except(inner).ToList();
        }

        /// <summary>
        /// Flood-fills depth first from origin across hexes that are not BodyOfWater and collects
        /// them into a new Region named "Landmass". Twice the dictionary size is passed to
        /// utility.While along with the loop body.
        /// </summary>
        public Region GetLandmass(Location origin)
        {
            Stack<Vector2Int> locationToCheck = new Stack<Vector2Int>();
            locationToCheck.Push(origin.Position);
            Region landmass = new Region();
            landmass.name = "Landmass";

            utility.While(() => locationToCheck.Count > 0, () =>
            {
                var currentHexPosition = locationToCheck.Pop();
                // Indexes the dictionary directly, so origin must have a locationDictionary entry.
                var currentHex = locationDictionary[currentHexPosition];

                // Water hexes are popped but neither added nor expanded, so the fill stops at the
                // shore.
                if (currentHex.baseEnvironment != BaseEnvironments.BodyOfWater)
                {
                    landmass.AddLocation(currentHex);
                    foreach (Vector2Int hex in HexMapUtility.GetNeighborsPositions(currentHexPosition))
                    {
                        // Skips coordinates missing from the dictionary, hexes whose cacheRegions
                        // already contain this landmass, and coordinates already waiting on the
                        // stack.
                        if (locationDictionary.ContainsKey(hex) && locationDictionary[hex].cacheRegions.Contains(landmass) == false && locationToCheck.Contains(hex) == false)
                        {
                            locationToCheck.Push(hex);
                        }
                    }
                }
            }, locationDictionary.Count * 2);

            return landmass;
        }

        /// <summary>
        /// Builds new instances on every call, so callers such as AddFishResource can remove
        /// entries without affecting later calls.
        /// </summary>
        public List<FishSpecies> GetFishSpecies()
        {
            return new List<FishSpecies>
            {
                new FishMerrow(),
                new FishMerrowGray(),
                new FishMerrowRedfin(),

                new FishSilverfin(),
                new FishSilverfinBrilliant(),
                new FishSilverfinRainbow(),

                new FishGoatfish(),
                new FishGoatfishBrown(),
                new FishGoatfishSpeckled(),

                new FishNarp(),
                new FishNarpYellowFin(),
                new FishNarpBigmouth(),
                new FishNarpGhost(),

                new FishTragen(),
                new FishTragenOrange(),
                new FishTragenRed(),
                new FishTragenRed(),
                new FishTragenBlacktip(),

                new FishPerca(),
                new FishPercaRed(),
                new FishPercaPurple(),
                new FishPercaBronze(),
                new FishPercaGold(),
            };
        }

        /// <summary>
        /// Subtracts the hexes within distance - 1 from those within distance, leaving only the
        /// outer ring; for example, distance 3 leaves just the hexes exactly three steps away.
        /// Coordinates outside the world are then dropped by GetLocations.
        /// </summary>
        public List<Location> GetLocationAtExactRange(Location origin, int distance)
        {
            if (distance == 1) return null;

            var hexesA = HexMapUtility.GetHexesInRange(origin.Position, distance);
            var hexesB = HexMapUtility.GetHexesInRange(origin.Position, distance - 1);

            foreach (var hex in hexesB)
            {
                hexesA.Remove(hex);
            }

            return GetLocations(hexesA);
        }

        /// <summary>
        /// A linear scan of this.lairs only. GetLair, by contrast, uses the dictionary and then the
        /// Lairs registry.
        /// </summary>
        public Lair LairByCoords(int x, int y)
        {
            return this.lairs.FirstOrDefault(t => t.x == x && t.y == y);
        }

        public bool AreRuinsAtLocation(Location location)
        {
            return location.GetRuinsAtLocation() != null;
        }

        /// <summary>
        /// Returns the terrain hex registered at the same coordinates, or null when
        /// locationDictionary has no entry there.
        /// </summary>
        public Location GetMapLocation(Location location)
        {
            Location result = null;

            if (locationDictionary.ContainsKey(location.Position))
            {
                result = locationDictionary[location.Position];
            }

            return result;
        }

        /// <summary>
        /// A null location is logged as an error and treated as having no known dungeon.
        /// </summary>
        public bool IsKnownDungeonAtLocation(Location location)
        {
            if (location == null)
            {
                DLogger.Error(66, "Location should never be null.", ProcessTag.World);

                return false;
            }

            return Dungeons.GetDungeonsAt(location.x, location.y).Any(x => x.known);
        }

        /// <summary>
        /// Tries the hexes in range in random order and returns the first one that has no town and
        /// no known dungeon. It returns null only when every hex in range fails.
        /// </summary>
        public Location GetRandomLocationWithinRange(System.Random random, Location origin, int distance)
        {
            var locations = GetLocationsInRange(origin, distance);

            // Shuffles by giving each index a random sort key from the supplied generator, so the
            // same seeded generator gives the same order.
            var indices = Enumerable.Range(0, locations.Count).OrderBy(x => utility.Random(random, 10000000));

            foreach (var index in indices)
            {
                var randomLocation = locations[index];
                if (!IsTownAtLocation(randomLocation) && !this.IsKnownDungeonAtLocation(randomLocation))
                {
                    return randomLocation;
                }
            }

            return null;
        }

        /// <summary>
        /// Draws each axis with utility.RandomRange between 0 and the world size minus one, then
        /// resolves the hex through GetLocationAtCoordinates.
        /// </summary>
        public Location GetRandomHex(System.Random random)
        {
            int x = utility.RandomRange(random, 0, worldSize.x - 1);
            int y = utility.RandomRange(random, 0, worldSize.y - 1);
            return GetLocationAtCoordinates(x, y);
        }

        /// <summary>
        /// Get the closest location from a given options list.
        /// Returns null if the options list is empty.
        /// </summary>
        public T GetClosest<T>(Location location, IEnumerable<T> options) where T : Location
        {
            T closest = null;
            var shortest = float.MaxValue;
            foreach (var option in options)
            {
                // The comparison is strict, so among options at equal distance the first one
                // encountered is kept.
                if (location != null && option != null && DistanceInHexs(location, option) < shortest)
                {
                    shortest = DistanceInHexs(location, option);
                    closest = option;
                }
            }

            return closest;
        }

        /// <summary>
        /// Get hex distance between two locations
        /// </summary>
        public float DistanceInHexs(Location startLocation, Location endLocation)
        {
            return DistanceInHexs(startLocation.Position, endLocation.Position);
        }

        /// <summary>
        /// Get hex distance between two locations
        /// </summary>
        public float DistanceInHexs(Vector2Int start, Vector2Int end)
        {
            return HexMapUtility.CubeDistance(start, end);
        }

        /// <summary>
        /// Returns a compass word from the angle between the two hexes. Equal references return an
        /// empty string.
        /// </summary>
        public string GetDirectionBetweenHexs(Location startLocation, Location endLocation)
        {
            if (startLocation == endLocation) return "";

            var start = new Vector3(startLocation.x, startLocation.y);
            var end = new Vector3(endLocation.x, endLocation.y);

            // Odd rows sit half a hex to the right, so their x is shifted by 0.5. From (2,2) to
            // (3,3), end becomes (3.5, 3), and atan2(1, 1.5) is about 33.7°.
            if (startLocation.y.IsOdd()) start.x += 0.5f;
            if (endLocation.y.IsOdd()) end.x += 0.5f;

            var angle = Mathf.Atan2(end.y - start.y, end.x - start.x) * 180 / Mathf.PI;
            if (angle < 0) angle += 360;

            // Each of the eight words covers 45°. 33.7/45 rounds to 1, which is northeast. Angles
            // of 337.5° and above round to 8, and % 8 wraps them back to east.
            var sector = Mathf.RoundToInt(angle / 45);
            sector %= 8;

            var directions = new Dictionary<int, string>();
            directions.Add(0, "east");
            directions.Add(1, "northeast");
            directions.Add(2, "north");
            directions.Add(3, "northwest");
            directions.Add(4, "west");
            directions.Add(5, "southwest");
            directions.Add(6, "south");
            directions.Add(7, "southeast");

            // In DevMode the raw angle and sector are appended for debugging.
            if (Constants.DevMode)
            {
                return directions[sector] + $" angle: {angle} sector: {sector}";
            }

            return directions[sector];
        }

        /// <summary>
        /// Keeps the locations whose environment is not in the exclude list. An empty exclude list
        /// keeps them all.
        /// </summary>
        public List<Location> ExcludeEnvironmentsFromLocations(List<BaseEnvironments> excludeEnvironmentList, List<Location> locationList)
        {
            return locationList.Where(x => excludeEnvironmentList.Any(i => x.Environment.environment == i) == false).ToList();
        }

        /// <summary>
        /// Joins the hexes around each town's top-level hex within Constants.TownSafeZone. Hexes
        /// where two towns' zones overlap appear more than once.
        /// </summary>
        public List<Location> GetTownSafeZone()
        {
            List<Location> safeZone = new List<Location>();
            foreach (var town in this.towns)
            {
                var location = town.GetTopLevelLocation();
                var locations = this.GetLocationsInRange(location, Constants.TownSafeZone);
                safeZone.AddRange(locations);
            }

            return safeZone;
        }

        /// <summary>
        /// Creates and establishes the lair, then sets its population to between 30% and 100% of
        /// race.maxPatrols, truncated. For example, maxPatrols 10 with a factor of 0.55 gives 5.
        /// </summary>
        public Lair CreateLair(System.Random random, Location loc, Race race)
        {
            var lair = Lair.CreateLair(random, loc, race);
            lair.Establish();
            lair.Population = (int)(race.maxPatrols * utility.RandomRangePrecision(random, 0.3f, 1f));
            return lair;
        }

        public Lair GetClosestLair(Location location)
        {
            return this.GetClosest(location, this.lairs);
        }

        public bool AddRandomAdventureLocation(System.Random random, Location origin, int distance = 5)
        {
            return AddAdventureLocation(random, origin, null, distance);
        }

        /// <summary>
        /// Picks a random hex near origin that is free of towns and known dungeons and builds a
        /// lair there. It returns false when no hex qualifies or the hex already has a lair.
        /// </summary>
        public bool AddAdventureLocation(System.Random random, Location origin, Race race, int distance = 5)
        {
            var location = GetRandomLocationWithinRange(random, origin, distance);

            // Checks the global world's lairDictionary, not this instance's.
            var taken = location != null && Game.Instance.world.lairDictionary.ContainsKey(location.Position);

            if (location != null && !taken)
            {
                if (race == null)
                {
                    // With no race given, the hex's major race is used.
                    race = location.GetMajorRace(random);
                }

                Lair lair = Lair.CreateLair(random, location, race);
                // Unlike CreateLair, the population here is a fixed 15 rather than scaled from
                // maxPatrols.
                lair.Population = 15;
                lair.race.RecruitChieftain(random, lair);
                location.Discover();

                // Moves the player to the new lair and runs its dungeon visit at once. The visit
                // uses the global utility.random, not the random passed in.
                Game.Instance.TravelTo(lair, false, true);
                lair.dungeon.OnPlayerVisitInternal(utility.random);
                return true;
            }
            return false;
        }

        #endregion Locations

        /// <summary>
        /// Runs a breadth-first search from the player's hex to decide which hexes the player can
        /// currently see. It then marks those hexes known and visible and simulates them, and
        /// clears visibleToPlayer on all other hexes in locationDictionary.
        /// </summary>
        public void UpdateKnownLocations()
        {
            List<Location> locationsCurrentlyVisible = new List<Location>();
            List<Location> visited = new List<Location>();
            Queue<TileVisibilityNode> queue = new Queue<TileVisibilityNode>();

            var playerLocation = Game.Instance.player.currentLocation;
            // The start node carries the player's own hex height as maxVisibleHeight, and every
            // later node inherits that same value.
            queue.Enqueue(new TileVisibilityNode(playerLocation, playerLocation.GetLocationHeight(), 0, false));
            utility.While(() => queue.Any(), () =>
            {
                TileVisibilityNode node = queue.Dequeue();
                // A hex can be queued several times from different neighbors, but only its first
                // dequeue counts.
                if (visited.Contains(node.location))
                {
                    return utility.LoopState.CONTINUE;
                }

                // Breadth-first order means depth never decreases, so the first node beyond
                // MaxPlayerVisibility ends the whole search.
                if (node.depth > Game.Instance.MaxPlayerVisibility)
                {
                    return utility.LoopState.BREAK;
                }
                else if (node.depth > playerLocation.DistanceTo(node.location))
                {
                    // A node whose depth exceeds the direct hex distance to the player was reached
                    // by a detour, so it is skipped without being marked visited. The direct route
                    // can still reach it later.
                    return utility.LoopState.CONTINUE;
                }

                visited.Add(node.location);
                locationsCurrentlyVisible.Add(node.location);

                // A terminus hex is at least as high as the player's hex. It is seen itself but
                // blocks the view past it, so its neighbors are not queued.
                if (node.terminus)
                {
                    return utility.LoopState.CONTINUE;
                }

                foreach (Location locationNeighbor in node.location.GetAdjacentHexes())
                {
                    queue.Enqueue(new TileVisibilityNode(
                        locationNeighbor,
                        node.maxVisibleHeight,
                        node.depth + 1,
                        locationNeighbor.GetLocationHeight() >= node.maxVisibleHeight
                    ));
                }
                return utility.LoopState.CONTINUE;
            });

            // Hexes that were known stay known; only visibleToPlayer is cleared. Towns and ruins
            // are not in locationDictionary and are not touched here.
            foreach (Location hex in locationDictionary.Values)
            {
                if (locationsCurrentlyVisible.Contains(hex))
                {
                    hex.SetKnown(true);
                    hex.visibleToPlayer = true;
                    hex.Simulate(utility.random, SimContext.PlayerIsNearby);
                }
                else
                {
                    hex.visibleToPlayer = false;
                }
            }
        }

        #region Weather

        /// <summary>
        /// The order matters. Storms first move and drop any that left the map, then a new one may
        /// spawn, then expired ones are removed, and only after that is rain recomputed from the
        /// final storm list.
        /// </summary>
        public void OnPassTime(WorldDateDifference time)
        {
            var currentWorldDate = Game.Instance.Now;

            // Turns the elapsed time into days. With 24 hours per day, 12 hours moves storms by
            // half a day's wind.
            MoveStorms(time.InPartialHours / WorldDate.hoursPerDay);
            CreateStormIfAvailable(currentWorldDate);
            RemoveExpiredStorms();

            CalculateRainingHexes();
        }

        /// <summary>
        /// Alternates between a neutral state (0) and a front. An active front is cleared once the
        /// minimum number of days has passed. From neutral, a new front is chosen for certain after
        /// the maximum, and with a 16 in 100 chance per call in between. A null lastFrontChange
        /// counts as 0 days.
        /// </summary>
        public void HandleWeatherChanges()
        {
            var currentWorldDate = Game.Instance.Now;

            float daysSinceLastFrontChange = 0f;
            if (lastFrontChange != null)
                daysSinceLastFrontChange = (currentWorldDate - lastFrontChange).InDays;

            // Past the maximum, an active front goes neutral and neutral always gets a new front;
            // in both cases the timer restarts.
            if (daysSinceLastFrontChange > Constants.frontChangeDaysMax)
            {
                if (currentWeatherFront != 0)
                {
                    currentWeatherFront = 0;
                    lastFrontChange = currentWorldDate;
                }
                else
                {
                    UpdateWeatherFront(currentWorldDate);
                }
            }
            else if (daysSinceLastFrontChange >= Constants.frontChangeDaysMin)
            {
                if (currentWeatherFront != 0)
                {
                    currentWeatherFront = 0;
                    lastFrontChange = currentWorldDate;
                }
                else
                {
                    // d100 ≤ 16 gives a 16% chance on each call in the window between the minimum
                    // and maximum.
                    if (utility.d100() <= 16)
                    {
                        UpdateWeatherFront(currentWorldDate);
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the change date, picks one of the three fronts, and reapplies the month's
        /// temperature modifier to every location.
        /// </summary>
        public void UpdateWeatherFront(WorldDate updateTo)
        {
            lastFrontChange = updateTo;
            currentWeatherFront = utility.Choose(weatherFronts);
            ApplyWeatherFrontToLocations(updateTo);
        }

        /// <summary>
        /// Reapplies the temperature modifiers without changing the front, for example to restore
        /// them on locations after loading. It uses the month of the last front change, or of now
        /// when there has been none.
        /// </summary>
        public void RefreshWeatherFront()
        {
            if (lastFrontChange != null)
            {
                ApplyWeatherFrontToLocations(lastFrontChange);
            }
            else
            {
                ApplyWeatherFrontToLocations(now);
            }
        }

        /// <summary>
        /// Writes the month's temperature modifier, adjusted by MitigateTempDeltaWithOceanTiles,
        /// under the key "seasonTemp" with infinite duration. Each call replaces the previous value
        /// instead of stacking. The front value itself is not part of this modifier.
        /// </summary>
        private void ApplyWeatherFrontToLocations(WorldDate date)
        {
            foreach (var location in this.locations)
            {
                location.facadeStaticTemperatureModifiers["seasonTemp"] = new LocationStaticModifier((location.MitigateTempDeltaWithOceanTiles(seasonTemperatureModifiers[date.Month - 1])), float.PositiveInfinity);
            }
        }

        public float GetWeatherFrontTemp()
        {
            return currentWeatherFront;
        }

        /// <summary>
        /// Throws if (x, y) has no locationDictionary entry.
        /// </summary>
        public Storm CreateStorm(WorldDate updateTo, int x, int y, float diameter)
        {
            var storm = new Storm(locationDictionary[new Vector2Int(x, y)], diameter);
            return CreateStorm(updateTo, x, y, storm);
        }

        /// <summary>
        /// New storms start in column 0 on a random row, and the default wind then carries them
        /// east across the map.
        /// </summary>
        public Storm CreateStorm(WorldDate updateTo)
        {
            int x = 0;
            int y = utility.RandomRange(0, worldSize.y - 1);

            var storm = new Storm(locationDictionary[new Vector2Int(x, y)]);
            return CreateStorm(updateTo, x, y, storm);
        }

        /// <summary>
        /// Registers the storm, restarts the storm-spawn timer and recomputes rain immediately, so
        /// the new storm rains before the next tick.
        /// </summary>
        public Storm CreateStorm(WorldDate updateTo, int x, int y, Storm storm)
        {
            storms.Add(storm);
            lastStormCreated = updateTo;
            CalculateRainingHexes();

            return storm;
        }

        /// <summary>
        /// Moves each storm in world space along its hex's local wind, or along windDirection when
        /// that is zero, then snaps it to the hex under its new position.
        /// </summary>
        private void MoveStorms(float daysPassed)
        {
            // Iterates backwards so that RemoveAt does not shift storms that have not been visited
            // yet.
            for (int i = storms.Count - 1; i >= 0; i--)
            {
                Vector2 windToUse;

                if (storms[i].location.localWind == Vector2.zero)
                {
                    windToUse = windDirection;
                }
                else
                {
                    windToUse = storms[i].location.localWind;
                }

                // Wind (1, 0) over 0.5 days gives a step of (1.28, 0).
                Vector2 step = windToUse * daysPassed * 2.56f;

                storms[i].worldPosition += new Vector3(step.x, step.y);
                Vector2Int newHexPos = FindHexPosition(storms[i].worldPosition);

                // A position that maps to coordinates with no locationDictionary entry, such as
                // off the map, removes the storm.
                if (locationDictionary.ContainsKey(newHexPos) == false)
                {
                    storms.RemoveAt(i);
                }
                else
                {
                    Location newLoc = locationDictionary[newHexPos];
                    storms[i].location = newLoc;
                }
            }
        }

        /// <summary>
        /// Does nothing once the season's cap in seasonMaxStormCount is reached. Before the first
        /// storm (lastStormCreated null) and once more than 3 days have passed since the last one,
        /// each call has a 66 in 100 chance of a new storm.
        /// </summary>
        private void CreateStormIfAvailable(WorldDate updateTo)
        {
            if (storms.Count >= seasonMaxStormCount[updateTo.Season]) return;

            var hoursSinceLastStorm = float.MaxValue;

            if (lastStormCreated != null)
                hoursSinceLastStorm = (updateTo - lastStormCreated).InDays;

            if (hoursSinceLastStorm > 3f)
            {
                if (utility.d100() <= 66)
                {
                    CreateStorm(updateTo);
                }
            }
        }

        /// <summary>
        /// Iterates backwards for the same reason as MoveStorms.
        /// </summary>
        private void RemoveExpiredStorms()
        {
            for (int i = storms.Count - 1; i >= 0; i--)
            {
                if (storms[i].ShouldExpire())
                {
                    storms.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Converts odd-row offset coordinates to axial and then to world units. For example, (1,1)
        /// becomes axial (1,1) and world (3.84, 1.92).
        /// </summary>
        public Vector2 HexToWorldPosition(Vector2Int hexPosition)
        {
            return AxialToWorldPostion(OddrToAxial(hexPosition));
        }

        private Vector2 AxialToWorldPostion(Vector2Int hexPosition)
        {
            float hexEdge = 1.28f;

            float x = hexEdge * ((hexPosition.x * 2) + hexPosition.y);
            float y = hexEdge * (1.5f * hexPosition.y);

            return new Vector2(x, y);
        }

        /// <summary>
        /// The exact inverse of AxialToWorldPostion. (3.84, 1.92) gives axial (1.0, 1.0), which
        /// rounds to axial (1,1) and converts back to offset (1,1).
        /// </summary>
        private Vector2Int FindHexPosition(Vector3 worldPosition)
        {
            float hexEdge = 1.28f;

            float axialX = ((worldPosition.x) * (3f / 6f) - (worldPosition.y) * (2 / 6f)) / hexEdge;
            float axialY = (worldPosition.y) * (4 / 6f) / hexEdge;
            return AxialToOddr(AxialRound(new Vector2(axialX, axialY)));
        }

        #region Hex distance calculations

        /// <summary>
        /// Odd rows carry an offset. Axial (2,3) becomes column 2 + (3 - 1)/2 = 3 on row 3.
        /// </summary>
        private Vector2Int AxialToOddr(Vector2Int axial)
        {
            int col = axial.x + (axial.y - (axial.y & 1)) / 2;
            int row = axial.y;

            return new Vector2Int(col, row);
        }

        /// <summary>
        /// The reverse of AxialToOddr: offset (3,3) becomes axial (2,3).
        /// </summary>
        private Vector2Int OddrToAxial(Vector2Int hex)
        {
            int q = hex.x - (hex.y - (hex.y & 1)) / 2;
            int r = hex.y;

            return new Vector2Int(q, r);
        }

        /// <summary>
        /// Rounds through cube coordinates so that the result lands on a real hex, not just on the
        /// nearest integer pair.
        /// </summary>
        private Vector2Int AxialRound(Vector2 hex)
        {
            Vector2 cube = CubeToAxial(CubeRound(AxialToCube(hex)));

            return new Vector2Int((int)cube.x, (int)cube.y);
        }

        /// <summary>
        /// Rounds each axis, then recomputes the axis with the largest rounding error from the
        /// other two so that q + r + s stays 0. For example, (0.4, 0.4, -0.8) rounds to (0, 0, -1);
        /// q ties with r, r wins over s, so r becomes 1.
        /// </summary>
        private Vector3 CubeRound(Vector3 frac)
        {
            float q = Mathf.Round(frac.x);
            float r = Mathf.Round(frac.y);
            float s = Mathf.Round(frac.z);

            float qDiff = Mathf.Abs(q - frac.x);
            float rDiff = Mathf.Abs(r - frac.y);
            float sDiff = Mathf.Abs(s - frac.z);

            if (qDiff > rDiff && qDiff > sDiff)
            {
                q = -r - s;
            }
            else if (rDiff > sDiff)
            {
                r = -q - s;
            }
            else
            {
                s = -q - r;
            }

            return new Vector3(q, r, s);
        }

        private Vector3 AxialToCube(Vector2 hex)
        {
            float q = hex.x;
            float r = hex.y;
            float s = -q - r;

            return new Vector3(q, r, s);
        }

        private Vector2 CubeToAxial(Vector3 cube)
        {
            float q = cube.x;
            float r = cube.y;

            return new Vector2(q, r);
        }

        #endregion Hex distance calculations

        /// <summary>
        /// Clears isRaining on every outdoor location, then sets it again wherever any storm covers
        /// the hex. Locations that are not outside keep whatever value they had.
        /// </summary>
        public void CalculateRainingHexes()
        {
            foreach (var location in locations)
            {
                // Indoor locations are skipped entirely, including the reset to false.
                if (location.isOutside == false) continue;

                location.isRaining = false;

                foreach (var storm in storms)
                {
                    if (IsInStormRange(location, storm))
                    {
                        location.isRaining = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Half the diameter is the radius in cube hex distance. A diameter of 5 covers hexes up to
        /// 2 steps from the storm's hex.
        /// </summary>
        public bool IsInStormRange(Location location, Storm storm, out float distance)
        {
            distance = DistanceInHexs(storm.location, location);
            return distance <= storm.diameter / 2;
        }

        public bool IsInStormRange(Location location, Storm storm)
        {
            return IsInStormRange(location, storm, out _);
        }

        #endregion Weather

        /// <summary>
        /// Sets the target before activating so that the targeting UI starts with the right target.
        /// Unlike the HexMapUI property, this needs HUDController.Instance to be set.
        /// </summary>
        public void ActivateMapTargeting(MapTarget targetData, int range)
        {
            HUDController.Instance.hexMapUI.mapTargeting.SetTarget(targetData);
            HUDController.Instance.hexMapUI.mapTargeting.Activate(range);
        }

        public void DeactivateMapTargeting()
        {
            HUDController.Instance.hexMapUI.mapTargeting.Deactivate();
        }

        public string GetWorldInfoString()
        {
            // The Take() calls work on this copy, so houseNames itself is left as it was.
            var housesToUse = new List<string>(houseNames);

            var world = new System.Text.StringBuilder();
            world.Append("<b>Era:</b> Late 300s EM (Era of Magic)\n");
            world.AppendFormat("<b>Noble Houses:</b> {0}, {1}, {2}, {3}, {4}\n", housesToUse.Take(), housesToUse.Take(), housesToUse.Take(), housesToUse.Take(), housesToUse.Take());
            // The kingdom count uses the global random, so it can differ each time the text is
            // built.
            world.Append($"<b>Kingdoms:</b> {utility.RandomRange(3, 6)}\n");

            world.Append($"\nA generation ago, the mages of {this.name} reached an uneasy peace with the noble houses and formed the Conclave. " +
                $"A faction of schismatics calling themselves the Free Mages separated from the Conclave, " +
                $"but their rebellion has recently been driven underground and now these Renegades are hunted by mage and noble alike.\n");

            return world.ToString();
        }

        #region Tilemap and Scriptable Object assets

        /// <summary>
        /// Resources.Load returns null when no sprite exists at that path.
        /// </summary>
        public Sprite GetDisplayMap()
        {
            return Resources.Load<Sprite>("Sprites/PlaceHolderMapSprite/worldDisplayMap");
        }

        #endregion Tilemap and Scriptable Object assets

        #region Save/Data

        /// <summary>
        /// Writes the World and, recursively, everything it references as rows, and returns this
        /// World's row id. Repeat calls during one save return the id already assigned.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            // Objects already written during this save return their existing id, so shared or
            // cyclic references are saved once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            // The row is registered before its fields are filled, so a nested object that refers
            // back to this World finds the row already registered.
            GameSaveSystem.SaveRow(row, this);

            row.seed = this.seed;

            row.name = this.name;
            row.worldSize = this.worldSize;
            row.currentWeatherFront = this.currentWeatherFront;
            // Null dates are stored as id 0.
            row.lastFrontChangeWorldDateID = this.lastFrontChange?.CreateDataRow() ?? 0;
            row.lastStormCreatedWorldDateID = this.lastStormCreated?.CreateDataRow() ?? 0;
            row.color = this.color;
            row.nowWorldDateID = this.now?.CreateDataRow() ?? 0;
            row.startDateWorldDateID = this.startDate?.CreateDataRow() ?? 0;

            foreach (var value in storms)
            {
                row.stormsIDs.Add(value.CreateDataRow());
            }

            foreach (var value in locations)
            {
                row.locationsIDs.Add(value.CreateDataRow());
            }

            foreach (var value in towns)
            {
                row.townsIDs.Add(value.CreateDataRow());
            }

            foreach (var value in townRuins)
            {
                row.townRuinsIDs.Add(value.CreateDataRow());
            }

            foreach (var value in lairs)
            {
                row.lairsIDs.Add(value.CreateDataRow());
            }

            foreach (var value in moons)
            {
                row.moonsIDs.Add(value.CreateDataRow());
            }

            foreach (var value in regions)
            {
                row.regionsIDs.Add(value.CreateDataRow());
            }

            row.windDirectionX = this.windDirection.x;
            row.windDirectionY = this.windDirection.y;

            // All races are written here, monster or not, keyed by their RaceType cast to int.
            foreach (var race in this.races)
            {
                row.monsterRacesIDs.Add((int)race.Key, race.Value.CreateDataRow());
            }

            return row.id;
        }

        /// <summary>
        /// The second loading step, run after Extract has created the World. It resolves each saved
        /// id into live objects and appends them to the lists. The coordinate dictionaries are left
        /// untouched.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow data = (DataRow)row;

            // The as cast yields null when the id resolves to an object of another type.
            this.lastFrontChange = GameSaveSystem.GetById(data.lastFrontChangeWorldDateID) as WorldDate;
            this.lastStormCreated = GameSaveSystem.GetById(data.lastStormCreatedWorldDateID) as WorldDate;
            this.now = GameSaveSystem.GetById(data.nowWorldDateID) as WorldDate;
            this.startDate = GameSaveSystem.GetById(data.startDateWorldDateID) as WorldDate;

            foreach (var value in data.stormsIDs)
            {
                this.storms.Add(GameSaveSystem.GetById(value) as Storm);
            }

            foreach (var value in data.locationsIDs)
            {
                this.locations.Add(GameSaveSystem.GetById(value) as Location);
            }

            foreach (var value in data.townsIDs)
            {
                this.towns.Add(GameSaveSystem.GetById(value) as Town);
            }

            foreach (var value in data.townRuinsIDs)
            {
                this.townRuins.Add(GameSaveSystem.GetById(value) as TownRuins);
            }

            foreach (var value in data.lairsIDs)
            {
                this.lairs.Add(GameSaveSystem.GetById(value) as Lair);
            }

            foreach (var value in data.moonsIDs)
            {
                this.moons.Add(GameSaveSystem.GetById(value) as Moon);
            }

            foreach (var value in data.regionsIDs)
            {
                this.regions.Add(GameSaveSystem.GetById(value) as Region);
            }

            // Dictionary.Add throws if races already holds one of these keys.
            foreach (var race in data.monsterRacesIDs)
            {
                this.races.Add((RaceType)race.Key, GameSaveSystem.GetById(race.Value) as Race);
            }
        }

        /// <summary>
        /// The saved form of a World. Scalars are stored inline, while dates, storms, locations,
        /// towns, ruins, lairs, moons, regions and races are stored as row ids.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public List<ulong> stormsIDs = new List<ulong>();
            public List<ulong> locationsIDs = new List<ulong>();
            public List<ulong> townsIDs = new List<ulong>();
            public List<ulong> townRuinsIDs = new List<ulong>();
            public List<ulong> lairsIDs = new List<ulong>();
            public List<ulong> moonsIDs = new List<ulong>();
            public List<ulong> spellsIDs = new List<ulong>();
            public List<ulong> regionsIDs = new List<ulong>();

            public string seed;

            public string name;
            public Vector2Int worldSize;
            public Color color;
            public float currentWeatherFront;
            public ulong lastFrontChangeWorldDateID;
            public ulong lastStormCreatedWorldDateID;
            public ulong nowWorldDateID;
            public ulong startDateWorldDateID;
            public float windDirectionX;
            public float windDirectionY;

            public Dictionary<int, ulong> monsterRacesIDs = new Dictionary<int, ulong>();

            /// <summary>
            /// Every new row takes a fresh id from GameSaveSystem.
            /// </summary>
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
            }

            /// <summary>
            /// Builds a World from the scalar fields only. The lists, dates and races stay empty
            /// until FillReference runs.
            /// </summary>
            public override ISaveable Extract()
            {
                var result = new World();

                // Also writes the new seed back into this row, so a second Extract of the same row
                // gets the same seed.
                if (string.IsNullOrEmpty(seed))
                {
                    seed = Guid.NewGuid().ToString("N");
                }

                result.seed = this.seed;

                result.name = this.name;
                result.worldSize = this.worldSize;
                result.currentWeatherFront = this.currentWeatherFront;
                result.color = this.color;

                result.windDirection = new Vector2(this.windDirectionX, this.windDirectionY);

                return result;
            }
        }

        #endregion Save/Data
    }
}
