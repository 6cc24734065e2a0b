/*
 * Builds a hex-grid world as a map from grid position to Location. GenerateWorld needs both
 * generators set in the settings. It fills a width by height grid with grassland tiles, lets a
 * HeightMapGenerator subclass set heights and height-based features, then runs the environment
 * generator. Next it flood-fills regions, seeds water and lava flows, and regrows chasms. It then
 * floods tiny islands, turns enclosed water into lakes, and finishes borders and environment
 * variables. The region lists are built once, before flows and chasms, so the later steps see the
 * regions as they stood at that point.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Defiance;
using static Defiance.utility;
using static UnityEngine.Mathf;
using Defiance.SaveSystem;
using QFSW.QC;

namespace Archmage
{
    /// <summary>
    /// Serializable data that groups tile assets for one environment feature, with its season, base
    /// terrain shape and the base environments it may appear on.
    /// </summary>
    [System.Serializable]
    public class FeatureTiles
    {
        public string name;
        public Season seasonalVarient;
        public EnvironmentFeatures type;
        public EnvironmentFeatures baseTerrainShape;
        public List<BaseEnvironments> validBaseEnvironments;
        public List<UnityEngine.Tilemaps.TileBase> tiles;
    }

    [System.Serializable]
    public class TileBaseID
    {
        public int id;
        public UnityEngine.Tilemaps.TileBase tile;
    }

    /// <summary>
    /// Holds a selection weight and two clumping chances for one feature; the constructor only
    /// copies its arguments into the fields.
    /// </summary>
    public class FeatureWeighting
    {
        public EnvironmentFeatures feature;
        public int selectionWeight;
        public float initialClumpingFailChance;
        public float clumpingFailIncreasePerTilePlaced;
        public FeatureWeighting(EnvironmentFeatures feature, int selectionWeight, float initialClumpingFailChance, float clumpingFailIncreasePerTilePlaced)
        {
            this.feature = feature;
            this.selectionWeight = selectionWeight;
            this.initialClumpingFailChance = initialClumpingFailChance;
            this.clumpingFailIncreasePerTilePlaced = clumpingFailIncreasePerTilePlaced;
        }
    }

    /// <summary>
    /// Base for height map strategies: a subclass implements GenerateHeightMap and can use
    /// HeightMapToFeatureShapes and GenerateNoiseAtPoint to turn noise into heights and features.
    /// </summary>
    [Serializable]
    public abstract class HeightMapGenerator
    {
        /// <summary>
        /// Its width and height scale sample coordinates in GenerateNoiseAtPoint.
        /// </summary>
        [SerializeField]
        protected HexMapGeneratorSettings settings;
        /// <summary>
        /// Chances in this group are fractions that get compared against a d100 roll after being
        /// multiplied by 100, so 0.05 means the roll must be at most 5.
        /// </summary>
        [SerializeField]
        [Design]
        protected float ravineChance = 0.05f;
        [SerializeField]
        [Design]
        protected float volcanoChance = 0.005f;
        /// <summary>
        /// Only rolled after a volcano roll succeeds, so with the defaults an active volcano needs
        /// both rolls to pass: about 0.005 × 0.5 = 0.0025 of mountain tiles.
        /// </summary>
        [SerializeField]
        [Design]
        protected float activeVolcanoChance = 0.5f;
        /// <summary>
        /// Gives the weight of each octave in GenerateNoiseAtPoint; if the octave index binds to p,
        /// octaves 0, 1 and 2 weigh 1, 0.5 and 0.25.
        /// </summary>
        [SerializeField]
        protected FormulaParser.Token formula = FormulaParser.Parse("1/(2^p)");
        /// <summary>
        /// SetHeightFeature walks these entries in enumeration order and takes the first key at or
        /// above the height, so they are listed lowest first. A height of 0.5 passes 0.45 and 0.475
        /// and becomes Hill. A height above 1 matches no entry and gets no feature.
        /// </summary>
        [SerializeField]
        [Design]
        public Dictionary<float, EnvironmentFeatures> heightMapFeatureHeights = new Dictionary<float, EnvironmentFeatures>
{
{ 0.45f, EnvironmentFeatures.Ocean},
{ 0.475f, EnvironmentFeatures.Default},
{ 0.525f, EnvironmentFeatures.Hill},
{ 1f, EnvironmentFeatures.Mountain}
};
        protected NoiseGeneratorSettings noiseGeneratorSettings;
        // Generates the shape of the land using Octave Perlin Noise based on the formula above
        public abstract Dictionary<Vector2Int, Location> GenerateHeightMap(System.Random random, Dictionary<Vector2Int, Location> world);

        /// <summary>
        /// Assigns each location's feature from its height, then logs the min, max, average and
        /// standard deviation. Min and max are reset whenever the running total is still zero,
        /// which covers the first tile. On an empty map count is zero and the logged average is
        /// NaN. The map is changed in place and returned.
        /// </summary>
        protected Dictionary<Vector2Int, Location> HeightMapToFeatureShapes(System.Random random, Dictionary<Vector2Int, Location> world, HexMapGeneratorSettings settings)
        {
            float minHeight = 0;
            float maxHeight = 0;
            float totalHeight = 0;
            int count = 0;

            // Go Through Each Location and Determine World Features Based on Overall Height
            foreach (KeyValuePair<Vector2Int, Location> location in world)
            {
                SetHeightFeature(random, location.Value);
                count++;
                if (totalHeight == 0)
                {
                    minHeight = location.Value.height;
                    maxHeight = location.Value.height;
                }
                if (location.Value.height <= minHeight)
                {
                    minHeight = location.Value.height;
                }
                if (location.Value.height >= maxHeight)
                {
                    maxHeight = location.Value.height;
                }
                totalHeight += location.Value.height;
            }
            float averageHeight = totalHeight / count;
            DLogger.Log($"Min Height Generated: {minHeight}, Max Height Generated: {maxHeight}, Average Height: {averageHeight}, Standard Deviation {NoiseUtility.StandardDeviation(world, averageHeight)}", ProcessTag.WorldGeneration);
            return world;
        }

        /// <summary>
        /// An Ocean match sets the base environment to BodyOfWater and then falls through to the
        /// final else, so Ocean is also added as a feature. A Default match adds Chasm instead of
        /// Default when the ravine roll passes. A Mountain match rolls for a volcano, then for
        /// active or dormant. The break stops at the first matching threshold.
        /// </summary>
        private void SetHeightFeature(System.Random random, Location location)
        {
            foreach (KeyValuePair<float, EnvironmentFeatures> i in heightMapFeatureHeights)
            {
                if (location.height <= i.Key)
                {
                    if (i.Value == EnvironmentFeatures.Ocean)
                    {
                        location.baseEnvironment = BaseEnvironments.BodyOfWater;
                    }
                    if (i.Value == EnvironmentFeatures.Default)
                    {
                        if (d100(random) <= ravineChance * 100)
                        {
                            location.features.AddIfDistinct(EnvironmentFeatures.Chasm);
                        }
                        else
                        {
                            location.features.AddIfDistinct(i.Value);
                        }
                    }
                    else if (i.Value == EnvironmentFeatures.Mountain)
                    {
                        if (d100(random) <= volcanoChance * 100)
                        {
                            if (d100(random) <= activeVolcanoChance * 100)
                            {
                                location.features.AddIfDistinct(EnvironmentFeatures.VolcanoActive);
                            }
                            else
                            {
                                location.features.AddIfDistinct(EnvironmentFeatures.VolcanoDormant);
                            }
                        }
                        else
                        {
                            location.features.AddIfDistinct(i.Value);
                        }
                    }
                    else
                    {
                        location.features.AddIfDistinct(i.Value);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a weighted average of Perlin samples over octaves 0 to Octaves inclusive, so
        /// Octaves = 3 takes four samples. Coordinates are divided by the map width and height
        /// before sampling. The sum is divided by the total weight, which keeps the result in the
        /// sampler's range.
        /// </summary>
        public float GenerateNoiseAtPoint(float x, float y, NoiseGeneratorSettings noiseSettings)
        {
            float result = 0;
            float divisor = 0;
            for (int i = 0; i <= noiseSettings.Octaves; i++)
            {
                float amplitude = formula.Evaluate(i, 0, FormulaParser.Mode.Regular);
                // Writes the octave onto the caller's settings object, which is left holding the
                // last octave after the call returns.
                noiseSettings.currentOctave = i;
                result += (NoiseUtility.SamplePerlinNoise(x / settings.width, y / settings.height, noiseSettings) * amplitude);
                divisor += amplitude;
            }
            result = result / divisor;
            return result;
        }
    }

    /// <summary>
    /// Runs the generation pipeline and keeps the region lists it finds. These live in instance
    /// fields and are not reset by GenerateWorld, so an instance keeps the regions of every call
    /// made on it.
    /// </summary>
    public class HexMapGenerator
    {
        HexMapGeneratorSettings settings;

        /// <summary>
        /// Used with integer division in GenerateFluidFlows, so a range gets one extra water source
        /// per full ten mountain tiles.
        /// </summary>
        [Design]
        int mountainsPerRiverSource = 10;

        public Dictionary<Vector2Int, Location> map;
        private World worldInstance;
        List<Region> highPoints = new List<Region>();
        List<Region> forests = new List<Region>();
        List<Region> bodiesOfWater = new List<Region>();
        List<Region> baseEnvironmentRegions = new List<Region>();
        List<Region> islands = new List<Region>();
        List<Region> chasms = new List<Region>();
        Dictionary<Vector2Int, Location> volcanos = new Dictionary<Vector2Int, Location>();
        /// <summary>
        /// Points at the most recently constructed generator, so RegionTest can reach its map from
        /// a static call.
        /// </summary>
        static HexMapGenerator instance;

        public HexMapGenerator(World world, HexMapGeneratorSettings settings)
        {
            instance = this;
            this.worldInstance = world;
            this.settings = settings;
        }

        /// <summary>
        /// Each new tile always gets Default, after any decoration and terrain features, and is
        /// registered in the world's location list and dictionary as well as being returned. Adding
        /// the same position twice reaches the dictionary again with an existing key.
        /// </summary>
        public Location AddMapLocation(int x, int y, string name, BaseEnvironments baseEnvironments, EnvironmentFeatures terrainType, EnvironmentFeatures decorationType)
        {
            Location location = new Location(name, x, y, LocationType.None);
            location.baseEnvironment = baseEnvironments;
            if (decorationType != EnvironmentFeatures.None)
            {
                location.features.AddIfDistinct(decorationType);
            }
            if (terrainType != EnvironmentFeatures.None)
            {
                location.features.AddIfDistinct(terrainType);
            }
            location.features.AddIfDistinct(EnvironmentFeatures.Default);
            location.environmentalTags = new List<string>();
            location.SetUpLocation(settings.random);
            worldInstance.locations.Add(location);
            worldInstance.locationDictionary.Add(new Vector2Int(x, y), location);
            return location;
        }
        /// <summary>
        /// Logs an error and returns null when either generator is missing. Otherwise it runs the
        /// steps in a fixed order and returns the same map object that was filled.
        /// </summary>
        public Dictionary<Vector2Int, Location> GenerateWorld()
        {
            if (settings.heightMapGenerator == null)
            {
                DLogger.Error(62, $"No Height Map Generator Selected to generate world", ProcessTag.WorldGeneration);
                return null;
            }
            if (settings.environmentGenerator == null)
            {
                DLogger.Error(63, $"No Environment Generator Selected to generate world", ProcessTag.WorldGeneration);
                return null;
            }
            //Generate Base Land Mass Shape
            map = new Dictionary<Vector2Int, Location>();
            FillWorld(map, BaseEnvironments.Grasslands, settings.height, settings.width);
            // The returned dictionary is ignored; the generator writes heights into map in place.
            settings.heightMapGenerator.GenerateHeightMap(settings.random, map);
            //Set Temperature Bias
            settings.environmentGenerator.GenerateEnvironment(settings.random, map, settings.height, settings.width);
            //Generate Lakes, Oceans, Rivers, Forests, Swamps, and Mountains
            UpdateRegionLists(map);
            GenerateFluidFlows(map, settings);
            GenerateChasms(map, settings);
            // Tiles flooded here were not in any bodiesOfWater region when it was built, so the
            // lake pass on the next line does not see them.
            SetSingleTileIslandsToBodiesOfWater();
            SetFreshWaterBodiesOfWater(map);
            return PostWorldGeneration(map, settings);
        }


        //Cheaply Fills World with Standard Grasslands Hex
        Dictionary<Vector2Int, Location> FillWorld(Dictionary<Vector2Int, Location> world, BaseEnvironments fillEnvironment, int height, int width)
        {
            // Fills x in the outer loop and y in the inner loop; each tile is named after its
            // spaced environment name.
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Location location = AddMapLocation(i, j, fillEnvironment.ToSpacedString(), fillEnvironment, EnvironmentFeatures.None, EnvironmentFeatures.None);
                    Vector2Int pos = new Vector2Int(i, j);
                    world.Add(pos, location);
                }
            }
            return world;
        }
        /// <summary>
        /// Each mountain range gets one water source plus one per full mountainsPerRiverSource
        /// tiles. The division is integer before RoundToInt, so 25 tiles give 25 / 10 = 2 extras,
        /// three sources in all. Choose can pick the same tile twice, and the later flow replaces
        /// the earlier one. Active volcanoes then become lava sources.
        /// </summary>
        public Dictionary<Vector2Int, Location> GenerateFluidFlows(Dictionary<Vector2Int, Location> world, HexMapGeneratorSettings settings)
        {
            foreach (Region highPoint in highPoints)
            {
                GenerateFluidSource(FlowType.Water, settings.random.Choose(highPoint.locations));
                for (int i = 0; i < RoundToInt(highPoint.locations.Count / mountainsPerRiverSource); i++)
                {
                    GenerateFluidSource(FlowType.Water, settings.random.Choose(highPoint.locations));
                }
            }
            foreach (KeyValuePair<Vector2Int, Location> volcano in volcanos)
            {
                if (volcano.Value.features.Contains(EnvironmentFeatures.VolcanoActive))
                {
                    GenerateFluidSource(FlowType.Lava, volcano.Value);
                }
            }
            // ToList fixes the set of flow-bearing tiles before stepping begins, so flows added
            // while propagating are not stepped here. Each flow runs all 500 steps before the next
            // one starts.
            foreach (FluidFlow fluidFlow in world.Values.Where(x => x.flow != null).ToList().Select(x => x.flow))
            {
                for (int i = 0; i < 500; i++)
                {
                    fluidFlow.AdjustFluidLevelAndPropagateFlow();
                }
            }
            return world;
        }

        void GenerateFluidSource(FlowType type, Location location)
        {
            // Replaces any flow already on the tile.
            location.flow = new FluidFlow(settings.random, location, type, true);
        }

        /// <summary>
        /// A chasm region with more than one tile is stripped of Chasm and reduced to one random
        /// origin, while a single-tile region keeps its mark. The origin loses every feature the
        /// chasm definition forbids, takes Chasm, and regrows through BranchChasm. Every region
        /// therefore becomes one origin plus a random path.
        /// </summary>
        public Dictionary<Vector2Int, Location> GenerateChasms(Dictionary<Vector2Int, Location> world, HexMapGeneratorSettings settings)
        {
            FeatureChasm chasmFeature = EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Chasm.ToSpacedString()) as FeatureChasm;
            foreach (Region chasmRegion in chasms)
            {
                if (chasmRegion.locations.Count > 1)
                {
                    foreach (Location location in chasmRegion.locations)
                    {
                        location.features.Remove(EnvironmentFeatures.Chasm);
                    }
                }
                Location originChasm = settings.random.ChooseOne(chasmRegion.locations);
                foreach (EnvironmentFeatures invalidFeature in chasmFeature.invalidEnvironmentFeatures)
                {
                    originChasm.features.Remove(invalidFeature);
                }
                if (!originChasm.features.Contains(EnvironmentFeatures.Chasm))
                {
                    originChasm.features.Add(EnvironmentFeatures.Chasm);
                }
                BranchChasm(originChasm, settings.initialChasmBranchingChance, settings, chasmFeature);

            }
            return world;
        }

        /// <summary>
        /// Grows a chasm one tile at a time while branchingChance is at least a fresh d100 roll.
        /// Eligible neighbours exist on the map, lack Chasm and every forbidden feature, and have
        /// an allowed base environment. One is picked, edges are linked on both sides, and it
        /// recurses with the chance lowered. With a start of 80 and a drop of 20, the steps need
        /// rolls of at most 80, 60, 40 and 20. Each step adds one neighbour, so the result is a
        /// single path.
        /// </summary>
        void BranchChasm(Location location, int branchingChance, HexMapGeneratorSettings settings, FeatureChasm chasmFeature)
        {
            if (branchingChance >= d100(settings.random))
            {
                List<Location> unassignedNeighbors = new List<Location>();
                foreach (Vector2Int position in HexMapUtility.GetNeighborsPositions(location.Position))
                {
                    Location neighbor;
                    map.TryGetValue(position, out neighbor);
                    if (neighbor != null && !neighbor.features.Contains(EnvironmentFeatures.Chasm) && !neighbor.features.ContainsAny(chasmFeature.invalidEnvironmentFeatures) && !chasmFeature.invalidBaseEnvironmentTypes.Contains(neighbor.baseEnvironment))
                    {
                        unassignedNeighbors.Add(neighbor);
                    }
                }

                if (unassignedNeighbors.Count > 0)
                {
                    Location neighbor = settings.random.ChooseOne(unassignedNeighbors);
                    SetNeighborChasmEdges(location, neighbor);
                    SetNeighborChasmEdges(neighbor, location);
                    neighbor.features.AddIfDistinct(EnvironmentFeatures.Chasm);
                    BranchChasm(neighbor, branchingChance - settings.chasmBranchingChanceReductionPerBranch, settings, chasmFeature);
                }
            }
        }

        /// <summary>
        /// Records on a only the direction toward b; BranchChasm calls it both ways so both tiles
        /// carry the shared edge.
        /// </summary>
        void SetNeighborChasmEdges(Location a, Location b)
        {
            HexDirection dir = HexMapUtility.GetDirectionOfNeighbor(a.Position, b.Position);
            a.chasmEdges = a.AddEdgeData(dir, a.chasmEdges);
        }
        /// <summary>
        /// For each tile not already in a region of a given kind, flood-fills a new region from it.
        /// The kinds are mountain ranges, forests, chasms, water bodies, same-environment areas and
        /// land masses. A water tile seeds an island region that fails CheckForLand at once and
        /// stays empty; such empty regions are removed later along with one-tile islands.
        /// </summary>
        public void UpdateRegionLists(Dictionary<Vector2Int, Location> world)
        {
            List<KeyValuePair<Vector2Int, Location>> worldList = world.ToList();
            worldList.OrderBy(p => p.Value.height);
            foreach (KeyValuePair<Vector2Int, Location> location in worldList)
            {
                if (CheckIfLocationHasAFeature(location.Value, EnvironmentFeatures.Mountain) && !CheckIfPointIsInARegionList(location, highPoints))
                {
                    highPoints.Add(CreateNewRegion(location.Value, world, (x) => CheckIfLocationHasAFeature(x, EnvironmentFeatures.Mountain), "Mountain Range"));
                }
                if (CheckIfLocationHasAFeature(location.Value, EnvironmentFeatures.Forest) && !CheckIfPointIsInARegionList(location, forests))
                {
                    forests.Add(CreateNewRegion(location.Value, world, (x) => CheckIfLocationHasAFeature(x, EnvironmentFeatures.Forest), "Forest"));
                }
                if (CheckIfLocationHasAFeature(location.Value, EnvironmentFeatures.Chasm) && !CheckIfPointIsInARegionList(location, chasms))
                {
                    chasms.Add(CreateNewRegion(location.Value, world, (x) => CheckIfLocationHasAFeature(x, EnvironmentFeatures.Chasm), "Chasm"));
                }
                if (location.Value.baseEnvironment == BaseEnvironments.BodyOfWater && !CheckIfPointIsInARegionList(location, bodiesOfWater))
                {
                    // The lambda compares each tile with the seed tile, so a water region holds
                    // connected tiles that share the seed's BodyOfWater environment.
                    bodiesOfWater.Add(CreateNewRegion(location.Value, world, (x) => CheckForSameBaseEnvironment(x, location.Value), "Ocean"));
                }
                if (!CheckIfPointIsInARegionList(location, baseEnvironmentRegions))
                {
                    baseEnvironmentRegions.Add(CreateNewRegion(location.Value, world, (x) => CheckForSameBaseEnvironment(x, location.Value), ""));
                }
                if (location.Value.features.Contains(EnvironmentFeatures.VolcanoActive) || location.Value.features.Contains(EnvironmentFeatures.VolcanoDormant))
                {
                    // Each position is visited once, so no key is added twice.
                    volcanos.Add(location.Value.Position, location.Value);
                }
                if (!CheckIfPointIsInARegionList(location, islands))
                {
                    islands.Add(CreateNewRegion(location.Value, world, CheckForLand));
                }
            }
        }

        /// <summary>
        /// Flood-fills a same-environment region from one tile of the last generator's map. It
        /// needs GenerateWorld to have built the map, and the region it builds is not kept by this
        /// method.
        /// </summary>
        public static void RegionTest(int x, int y)
        {
            Location point = instance.map[new Vector2Int(x, y)];
            instance.CreateNewRegion(point, instance.map, (a) => instance.CheckForSameBaseEnvironment(a, point));
        }

        bool CheckIfLocationHasAFeature(Location neighbor, EnvironmentFeatures feature)
        {
            return neighbor.features.Contains(feature);
        }

        bool CheckForSameBaseEnvironment(Location neighbor, Location currentLocation)
        {
            return neighbor.baseEnvironment == currentLocation.baseEnvironment;
        }

        bool CheckForLand(Location neighbor)
        {
            return (neighbor.baseEnvironment != BaseEnvironments.BodyOfWater);
        }

        /// <summary>
        /// Depth-first flood fill with an explicit stack. Only tiles that pass the condition join,
        /// and only their neighbours are pushed. A neighbour is skipped if it is off the map, its
        /// cacheRegions already lists this region, or it is already waiting on the stack. An origin
        /// that fails the condition yields an empty region. Every call draws a name from
        /// settings.random, even for empty regions, so changing region passes shifts every later
        /// random result.
        /// </summary>
        Region CreateNewRegion(Location origin, Dictionary<Vector2Int, Location> world, Func<Location, bool> regionCondition, string namingSuffix = "")
        {
            Stack<Vector2Int> locationToCheck = new Stack<Vector2Int>();
            locationToCheck.Push(origin.Position);
            Region region = new Region(worldInstance);
            region.name = $"{settings.random.ChooseOne(settings.locationNames)}{(namingSuffix.IsContent() ? (" " + namingSuffix) : "")}";
            While(() => locationToCheck.Count > 0,
                () =>
                {
                    Vector2Int tmpPos = locationToCheck.Pop();
                    Location point = world[tmpPos];
                    if (regionCondition.Invoke(point))
                    {
                        region.AddLocation(point);
                        foreach (Vector2Int position in HexMapUtility.GetNeighborsPositions(tmpPos))
                        {
                            if (world.ContainsKey(position) && !world[position].cacheRegions.Contains(region) && !locationToCheck.Contains(position))
                            {
                                locationToCheck.Push(position);
                            }
                        }
                    }
                }, world.Count * 2);
            return region;
        }

        /// <summary>
        /// Linear scan over the list, testing each region's position cache for the key.
        /// </summary>
        bool CheckIfPointIsInARegionList(KeyValuePair<Vector2Int, Location> point, List<Region> regionList)
        {
            foreach (Region region in regionList)
            {
                if (region.cacheLocationsByPosition.ContainsKey(point.Key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Regions with zero or one tile are flooded and dropped. Removals are collected first
        /// because the list cannot change during its own foreach.
        /// </summary>
        void SetSingleTileIslandsToBodiesOfWater()
        {
            List<Region> removedIslands = new List<Region>();
            foreach (Region island in islands)
            {
                if (island.locations.Count <= 1)
                {
                    SetLocationsToBodiesOfWater(island.locations);
                    removedIslands.Add(island);
                }
            }
            foreach (Region island in removedIslands)
            {
                islands.Remove(island);
            }
        }

        void SetLocationsToBodiesOfWater(List<Location> locations)
        {
            foreach (Location location in locations)
            {
                location.baseEnvironment = BaseEnvironments.BodyOfWater;
            }
        }

        /// <summary>
        /// A water region that never borders the outside of the grid is enclosed, so its tiles swap
        /// Ocean for Lake.
        /// </summary>
        public void SetFreshWaterBodiesOfWater(Dictionary<Vector2Int, Location> world)
        {
            foreach (Region bodyOfWater in bodiesOfWater)
            {
                if (!DetectIfRegionTouchesTheEdgeOfTheMap(bodyOfWater.cacheLocationsByPosition, world))
                {
                    foreach (Location location in bodyOfWater.locations)
                    {
                        location.features.Remove(EnvironmentFeatures.Ocean);
                        location.features.Add(EnvironmentFeatures.Lake);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any neighbour position of any tile is missing from the world; an
        /// empty region returns false.
        /// </summary>
        bool DetectIfRegionTouchesTheEdgeOfTheMap(Dictionary<Vector2Int, Location> region, Dictionary<Vector2Int, Location> world)
        {
            foreach (KeyValuePair<Vector2Int, Location> point in region)
            {
                foreach (Vector2Int position in HexMapUtility.GetNeighborsPositions(point.Key))
                {
                    if (!world.ContainsKey(position))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Border blending runs before environment variables, over every tile of the finished map.
        /// </summary>
        Dictionary<Vector2Int, Location> PostWorldGeneration(Dictionary<Vector2Int, Location> world, HexMapGeneratorSettings settings)
        {
            //Set Hex Map Border Blending
            UpdateTileBorders(world);
            SetEnvironmentVariables(world);
            return world;
        }
        void UpdateTileBorders(Dictionary<Vector2Int, Location> world)
        {
            foreach (KeyValuePair<Vector2Int, Location> point in world)
            {
                point.Value.UpdateHexMapBorderBlending(settings.random, world);
            }
        }
        Dictionary<Vector2Int, Location> SetEnvironmentVariables(Dictionary<Vector2Int, Location> world)
        {
            foreach (KeyValuePair<Vector2Int, Location> point in world)
            {
                point.Value.SetEnvironmentVariables();
            }
            return world;
        }

        /// <summary>
        /// Per-position record of environment, terrain and decoration types, defaulting to
        /// Grasslands and Default, with setup starting false.
        /// </summary>
        class HexTerrain
        {
            public Vector2Int position;
            public BaseEnvironments environmentType = BaseEnvironments.Grasslands;
            public EnvironmentFeatures terrainType = EnvironmentFeatures.Default;
            public EnvironmentFeatures decorationType = EnvironmentFeatures.Default;
            public bool setup = false;
            public HexTerrain(Vector2Int position)
            {
                this.position = position;
            }
        }
    }
}
