/*
 * Models one place on the hex map, either a top-level hex or a place nested inside one, and holds
 * its terrain, climate, edge data, resources, buildings, occupants and patrols. World generation
 * fills a hex through SetUpLocation, SetEnvironmentVariables, GenerateResources and
 * UpdateHexMapBorderBlending. Passing time reaches it through OnPlayerNearby, which ages
 * modifiers, moisture, wind and map effects, and through OnPlayerVisit. Arrivals run through
 * CharacterVisit and PatrolVisit, which can queue newcomers for ProcessNewcomers to turn into a
 * skirmish, and RefreshStartMenu builds the player's menu for the hex. Child places attach through
 * ParentLocation, many queries resolve the top-level hex first, and saving flattens everything
 * into the nested DataRow, whose ids FillReference turns back into objects after loading.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.Bard.Shared;
using Archmage.Creatures;
using Archmage.TimelineSystem;
using Defiance.SaveSystem;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using DarkTonic.MasterAudio;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Defiance;
using Newtonsoft.Json;
using Facet = System.Collections.Generic.List<string>;

namespace Archmage;

/// <summary>
/// Subclasses are recognised by type tests throughout: Town and Lair through patterns, and Skirmish
/// through OfType. The virtual hooks named Internal, OnRefreshMonthly and the sprite and menu
/// methods let a subclass add behaviour without replacing the shared flow.
/// </summary>
public class Location : ISimulatable, IFactable, ISaveable, ITextGenContext, Schedulable
{
    //vars
    public int x;
    public int y;
    /// <summary>
    /// Backing store for id; a value of 0 is treated as unassigned and replaced with
    /// Game.Instance.GetNextId on first read.
    /// </summary>
    private ulong _id;
    /// <summary>
    /// Written through ParentLocation so the parent's childLocations list stays in step; the
    /// two-argument constructor and FillReference assign it directly instead.
    /// </summary>
    protected Location parentLocation = null;
    /// <summary>
    /// Only meaningful on a top-level place: IsOutsideHex reads it just when ParentLocation is null
    /// and isTown is false.
    /// </summary>
    public bool isOutside;
    public bool isTown;

    public string name;
    /// <summary>
    /// SetKnown raises locationKnownSet when it changes this, while Discover and
    /// PlayerVisitInternal write the field directly and raise nothing.
    /// </summary>
    protected bool known;
    public bool visibleToPlayer;
    public bool canVisit;
    [Obsolete]
    public bool showQuestMark;
    public bool hasMageTower;
    public bool visited;

    public bool isRaining;
    public bool hasForest;
    public int forestDensity;
    public FluidFlow flow;
    public bool canHaveDecorations;
    public float elevation;
    public List<Location> childLocations = new List<Location>();
    protected string baseBackground;

    public WorldDate lastVisit;
    public Skirmish currentSkirmish;
    public int danger;
    public WorldDate inventoryDestructionDate;
    public LocationType type;
    public string playerNote = "";
    public string noteImage = "";
    /// <summary>
    /// Six characters, one per hex edge, indexed by GetDirectionIndex (NorthWest at 0 through West
    /// at 5); '1' marks a road leaving through that edge, so "001000" has a road only to the East
    /// and HasRoad is true.
    /// </summary>
    public string road = "000000";
    /// <summary>
    /// Same six-character edge encoding as road, written by UpdateCoastLine through AddEdgeData
    /// when this water hex sits higher than a differing neighbour.
    /// </summary>
    public string coastLine = "000000";
    public string chasmEdges = "000000"; // Not implemented
    public BaseEnvironments baseEnvironment;

    /// <summary>
    /// Direction to neighbouring base environment for edges that should blend;
    /// UpdateTransitionBlending rewrites one entry per differing neighbour.
    /// </summary>
    public Dictionary<HexDirection, BaseEnvironments> environmentTransitions = new();
    /// <summary>
    /// Cleared per direction together with environmentTransitions, so a cached tile never outlives
    /// the transition it was chosen for.
    /// </summary>
    public Dictionary<HexDirection, int> cachedTransitionTile = new();

    [Design]
    public int coastLineChance = 20;


    public List<LocationDecoration> locationDecorations = new List<LocationDecoration>();


    public Dictionary<BaseEnvironments, int> baseEnvironmentTileID = new Dictionary<BaseEnvironments, int>();
    public Dictionary<BaseEnvironments, int> winterBaseEnvironmentTileID = new Dictionary<BaseEnvironments, int>();

    public Dictionary<EnvironmentFeatures, FeatureComparisonData> featureTileComparisons =
        new Dictionary<EnvironmentFeatures, FeatureComparisonData>();

    public int tileType = -1;
    public int roadType = -1;
    public int coastType = -1;
    public int chasmType = -1;
    public int flowType = -1;
    /// <summary>
    /// Recomputed by UpdateEnvironmentVariables as the environment's walkCost plus each feature's
    /// walkCostModifier; GetLocationCost then lets boats, roads and towns replace it.
    /// </summary>
    public float travelCost = 1;
    /// <summary>
    /// Built the same way as travelCost from pathingWeight values, and read by GetPathingCost.
    /// </summary>
    public float pathingWeight = 10;
    public float animationTravelTime = 0.1f;
    /// <summary>
    /// Characters standing directly in this place; GetAllPeopleHere adds people of child places or
    /// from NPCs.Characters depending on IsOutsideHex.
    /// </summary>
    protected List<Character> peopleHere = new List<Character>();
    public List<Patrol> patrolsHere = new List<Patrol>();
    /// <summary>
    /// Travelers queued by TestPatrolEncounters when an encounter is possible; ProcessNewcomers
    /// consumes the list and clears it.
    /// </summary>
    public List<ITraveler> newcomers = new List<ITraveler>();
    public List<LocationSpriteData> visualFeatureData = new List<LocationSpriteData>();
    public LocationSpriteData spriteData = new LocationSpriteData();
    public Vector2 localWind;
    /// <summary>
    /// Hours left on localWind; UpdateLocalWind counts it down and zeroes the wind once it reaches
    /// zero.
    /// </summary>
    public float windDuration;
    public List<MapEffect> mapEffects = new List<MapEffect>();
    public List<EnvironmentFeatures> features = new List<EnvironmentFeatures>();
    public List<Resource> resources = new List<Resource>();
    public bool isNamedBodyOfWater;

    /// <summary>
    /// Percent chance, compared with d100 using less-than-or-equal, that GenerateResources adds any
    /// resource at all.
    /// </summary>
    public float resourcesChance = 50f;
    /// <summary>
    /// Percent chances rolled independently in SetUpLocation, so with 25 and 5 a hex can end up
    /// both Scenic and Abundant.
    /// </summary>
    public float scenicChance = 25f;
    public float abundantChance = 5f;
    public List<Item> questItems = new List<Item>();
    public EnvironmentFeatures locationShape = EnvironmentFeatures.Default;
    public float temperature;
    public float travelSpeedModifier = 1f;
    public HexLandClaim currentClaim;
    public List<Region> cacheRegions = new List<Region>();
    /// <summary>
    /// Always kept within 0..Constants.MaxExploredAmount by the ExploredAmount setter;
    /// SetBaseLocation writes it directly.
    /// </summary>
    private int _exploredAmount;
    /// <summary>
    /// Raw moisture: rolling modifiers and weather in UpdateMoisture change it permanently, while
    /// GetAdjustedMoisture adds feature and static modifiers only when it is read.
    /// </summary>
    public float moisture = 100;
    /// <summary>
    /// Rolling modifiers fold their magnitude into moisture or temperature each tick in
    /// ProcessLocationModifiers and are removed once ShouldExpire reports true.
    /// </summary>
    public Dictionary<string, LocationRollingModifier> rollingMoistureModifiers = new();
    /// <summary>
    /// Static modifiers never change the raw value; they are summed in on read and aged by
    /// PassTimeAndCheckExpired until they drop out.
    /// </summary>
    public Dictionary<string, LocationStaticModifier> staticMoistureModifiers = new();
    public Dictionary<string, LocationRollingModifier> rollingTemperatureModifiers = new();
    public Dictionary<string, LocationStaticModifier> staticTemperatureModifiers = new();
    /// <summary>
    /// Read only by GetAdjustedTemperature, not by GetAdjustedBaselineTemperature, so the random
    /// "variance" entry stored here never affects moisture drying.
    /// </summary>
    public Dictionary<string, LocationStaticModifier> facadeStaticTemperatureModifiers = new Dictionary<string, LocationStaticModifier>();

    /// <summary>
    /// Compared with the current date in IsReadyToRefresh; OnPlayerVisit resets it after each
    /// monthly refresh.
    /// </summary>
    public WorldDate lastRefreshed = new WorldDate();
    public List<Archmage.Creatures.Creature> draftCreatures = new List<Creature>();
    public Boat boat;

    public bool isDestroyed;
    /// <summary>
    /// Running total from ModifyHeight; GetLocationHeight reads it from the top-level location
    /// only.
    /// </summary>
    private int modifiedHeight;
    /// <summary>
    /// Persuasion target for bribing the gate guard; BribeGuard resets it to 20 before every check.
    /// </summary>
    private int bribeDifficulty = 20;
    /// <summary>
    /// Shown in BribeTooltip as a discount once the gate guard remembers an earlier bribe: half of
    /// bribeDifficulty, negated, so -10 at the default 20.
    /// </summary>
    private int bribePreviousModifier = 0;
    /// <summary>
    /// Each condition scores this hex and CalculateTownDesirability adds the scores; the order of
    /// the list doesn't affect the total.
    /// </summary>
    private List<LocationDesirabilityCondition> townDesirableConditions = new List<LocationDesirabilityCondition>()
    {
        new LocationDesirabilityConditionDesirableCoastline(),
        new LocationDesirabilityConditionUndesirableCoastline(),
        new LocationDesirabilityConditionForestOrRivers(),
        new LocationDesirabilityConditionResourcesAtLocation(),
        new LocationDesirabilityConditionGrasslandOrPlain(),
        new LocationDesirabilityConditionDistanceToSurroundingLairs(),
        new LocationDesirabilityConditionSurroundingDeserts(),
        new LocationDesirabilityConditionSurroundingLava(),
        new LocationDesirabilityConditionActiveVolcano(),
        new LocationDesirabilityConditionDormantVolcano(),
        new LocationDesirabilityConditionUndesirableFeaturesAndTerrain()
    };

    /// <summary>
    /// Fade-in seconds handed to FadeToVolume when ambience starts; the fade-out value travels
    /// inside FadableAudioData for whoever stops the sound.
    /// </summary>
    private const float AmbienceFadeInTime = 2.5f;
    private const float AmbienceFadeOutTime = 1.5f;

    public WindowTradeBuilder tradeBuilder;

    /// <summary>
    /// Guards GenerateResources so resources are rolled once; SetEnvironmentVariables and
    /// RemoveResource, when the last resource goes, clear it to allow another roll.
    /// </summary>
    private bool hasGeneratedResources;

    /// <summary>
    /// Filled on the first GetAdjacentHexes call that finds any neighbours and then reused, so it
    /// won't reflect later map changes.
    /// </summary>
    private List<Location> AdjacentHexes = new();
    /// <summary>
    /// Rebuilt from GetAdjacentHexes on every GetAdjacentWaterHexes call, because a neighbour's
    /// environment can change.
    /// </summary>
    private List<Location> AdjacentWaterHexes = new();

    public List<string> environmentalTags = new List<string>();

    /// <summary>
    /// Scales moisture change in UpdateMoisture: hot weather dries at half the extreme rate, and
    /// normal weather drifts toward the midpoint at this factor.
    /// </summary>
    private const float moistureSettleSpeed = .5f;
    public float height;

    public List<Location> Locations
    {
        // Alias for childLocations, used by the menu, skirmish and people lookups.
        get => childLocations;
        protected set => childLocations = value;
    }

    #region Ids

    public ulong id
    {
        // An id of 0 means unassigned, so the first read draws the next game id and stores it;
        // later reads return the same value.
        get
        {
            if (_id == 0)
            {
                _id = Game.Instance.GetNextId();
            }

            return _id;
        }
        set => _id = value;
    }


    /// <summary>
    /// True only in winter when the fully adjusted temperature, including facade variance, front
    /// and hour terms, is below zero; GetBattleTerrainGuid uses it to pick snowy mountain terrain.
    /// </summary>
    public bool IsSeasonallyBelowFreezing =>
        Game.Instance.Now.Season == Season.Winter && GetAdjustedTemperature() < 0f;

    #endregion

    #region Disctribution Helpers

    public Vector2Int Position => new(x, y);

    public BaseEnvironmentType Environment => EnvironmentController.Instance.GetBaseEnvironment(baseEnvironment);

    /// <summary>
    /// Union of validRawMaterials across all features, with duplicates removed; a feature the
    /// EnvironmentController can't resolve contributes an empty list instead of failing.
    /// </summary>
    public List<Item> RawMaterials => features.SelectMany(f =>
        EnvironmentController.Instance.GetEnvironmentFeatureByType(f)?.validRawMaterials ?? new List<Item>()).Distinct()
        .ToList();

    /// <summary>
    /// True if any edge character is '1'; HasRoadTo checks a single edge instead.
    /// </summary>
    public bool HasRoad => road.Contains('1');

    public bool HasCoastline => coastLine.Contains('1');

    /// <summary>
    /// A flow counts as a river only when its type is Water, and lava flows are reported by
    /// HasLavaFlow instead.
    /// </summary>
    public bool HasRiver => flow != null && flow.type == FlowType.Water;

    public bool HasLavaFlow => flow != null && flow.type == FlowType.Lava;

    public World World => Game.Instance.world;

    /// <summary>
    /// Setter clamps, so assigning -5 stores 0 and assigning more than Constants.MaxExploredAmount
    /// stores the maximum.
    /// </summary>
    public int ExploredAmount
    {
        get => _exploredAmount;
        set => _exploredAmount = Defiance.utility.Clamp(value, 0, Constants.MaxExploredAmount);
    }

    /// <summary>
    /// Fraction of the maximum explored, 0 to 1; reaching half the maximum yields 0.5, which
    /// GetExploredTooltip shows as 50%.
    /// </summary>
    public float ExploredAmountNormalized => (float)ExploredAmount / Constants.MaxExploredAmount;

    /// <summary>
    /// Exploring is offered only on a top-level hex that is not a town and holds no town child, and
    /// only while some resource or some child lair's dungeon is still unknown.
    /// </summary>
    public bool CanExplore =>
        ParentLocation == null &&
        !isTown &&
        childLocations.None(x => x.isTown) &&
        (resources.Any(x => !x.known) || childLocations.Any(x => x is Lair { dungeon.known: false }));

    #endregion

    #region Hierarchy System

    /// <summary>
    /// This function has been coded to properly add this Location to and from the childLocations List.
    /// </summary>
    public Location ParentLocation
    {
        get => parentLocation;
        // Detaching removes this from the old parent's list; attaching copies the parent's
        // coordinates and appends this to the new parent's list.
        set
        {
            // Reassigning the current parent returns early, so the child is never appended twice
            // to the same list.
            if (value == parentLocation)
            {
                return;
            }

            if (value == null)
            {
                // Remove from Location Parent's List
                parentLocation.childLocations.Remove(this);
                parentLocation = null;
            }
            else
            {
                parentLocation = value;
                // Coordinates are copied so the child answers position-based lookups for the
                // parent's hex.
                x = parentLocation.x;
                y = parentLocation.y;

                // Add to Location parent's List
                parentLocation.childLocations.Add(this);
            }
        }
    }

    #endregion

    #region Known

    public bool IsKnown()
    {
        return known;
    }

    public void SetKnown(bool value)
    {
        // The event fires on every call, even when the value doesn't change, with both the old and
        // the new value.
        var prev = known;
        known = value;
        locationKnownSet?.Invoke(prev, known, this);
    }

    /// <summary>
    /// Static, so one subscription hears every location's changes; the Location argument identifies
    /// which one changed.
    /// </summary>
    public static event LocationKnownSet locationKnownSet;

    #endregion


    /// <summary>
    /// Starts with this place itself, so a Town returns itself, and climbs parents until it finds a
    /// Town or runs out.
    /// </summary>
    public Town GetTownInParentHierarchy()
    {
        for (var trail = this; trail != null; trail = trail.ParentLocation)
        {
            if (trail is Town town)
            {
                return town;
            }
        }

        return null;
    }

    public delegate void LocationKnownSet(bool previous, bool known, Location location);


    #region Marked for depreciation

    public virtual string Background => baseBackground;
    /// <summary>
    /// Ground inventory kept as a fact on this location; InitializeInventory names it "Ground".
    /// </summary>
    public virtual Inventory inventory => this.Get(Facts.locationInventory);

    public List<Building> Buildings => this.GetExisting(Facts.buildings);

    public bool IsWaterTile => Environment.environment == BaseEnvironments.BodyOfWater;

    /// <summary>
    /// Tests only for the Ocean feature, so it is also true for land hexes, not just lakes.
    /// </summary>
    public bool IsShallowWater => !features.Contains(EnvironmentFeatures.Ocean);

    /// <summary>
    /// Membership test against the player's owned list, which SetPlayerOwnership maintains without
    /// duplicates.
    /// </summary>
    public bool IsOwnedByPlayer => Game.Instance.player.ownedBuildingsAndLand.Contains(this);

    /// <summary>
    /// The filter tests Tracks.ValidLocation(this) rather than each track, so all tracks fact
    /// entries are kept or none are.
    /// </summary>
    public List<Tracks> CurrentTracks =>
        FactExtensions.GetAll<Tracks>(this, Facts.tracks).Where(x => Tracks.ValidLocation(this)).ToList();

    /// <summary>
    /// Built fresh on each read, measured from the player's current location to this place.
    /// </summary>
    public LocationDifference DistanceToHere => new(Game.Instance.player.currentLocation, this);

    #endregion

    //constructors
    public Location()
    {
        // Init is skipped while a save is loading, because the DataRow supplies the fields, and
        // also once the application has finished initializing; it runs only when neither flag is
        // set.
        if (ApplicationMaster.isLoading)
        {
            return;
        }

        if (ApplicationMaster.isInitialized)
        {
            return;
        }

        Init();
    }

    public Location(string _name, int _mapx, int _mapy, LocationType _type = LocationType.None)
    {
        // Init runs first, so the name, type and coordinates given here overwrite its defaults.
        Init();
        name = _name;
        type = _type;
        x = _mapx;
        y = _mapy;
    }

    public Location(string _name, Location _parent)
    {
        Init();
        name = _name;
        // Assigns the field directly, bypassing the ParentLocation setter, so the parent's
        // childLocations isn't updated and x, y aren't copied.
        parentLocation = _parent;
    }

    //main functions
    //Initialize any properties that have to exist
    public virtual void Init()
    {
        // Each call adds one PostLoad subscription, and PostLoad removes one when it runs after
        // the next load.
        GameSaveSystem.OnAfterLoading += PostLoad;
        name = "Blank Location";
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
        type = LocationType.None;
    }


    public void PostLoad()
    {
        // Replaces whatever id the place had with a freshly drawn game id, then unsubscribes so
        // this happens for only one load.
        id = Game.Instance.GetNextId();
        GameSaveSystem.OnAfterLoading -= PostLoad;
    }


    public void SetUpLocation(Random random)
    {
        // Each tag is an independent roll, compared with d100 using less-than-or-equal, against
        // its chance field.
        if (utility.d100(random) <= scenicChance)
        {
            environmentalTags.Add(EnvironmentTags.Scenic.ToSpacedString());
        }

        if (utility.d100(random) <= abundantChance)
        {
            environmentalTags.Add(EnvironmentTags.Abundant.ToSpacedString());
        }
    }


    /// <summary>
    /// Resets moisture and temperature to the environment's base values and re-allows resource
    /// generation; it does nothing when the base environment can't be resolved.
    /// </summary>
    public void SetEnvironmentVariables()
    {
        if (Environment == null)
        {
            return;
        }

        moisture = Environment.baseMoistureContent;
        temperature = Environment.baseTemperature;
        hasGeneratedResources = false;
        // Recomputes travel cost, pathing weight and shape from the fresh environment.
        UpdateEnvironmentVariables();
    }

    public void ClearLocationNote()
    {
        playerNote = "";
        noteImage = "";
    }

    public bool HasLocationNote()
    {
        // A null note would also count as present, because only the empty string counts as no
        // note.
        return playerNote != "";
    }


    /// <summary>
    /// Rebuilds the costs from the environment base plus each valid feature's modifiers, for
    /// example walkCost 2 and a forest modifier of 1 give travelCost 3; with no environment or no
    /// features, the old values are left alone.
    /// </summary>
    public void UpdateEnvironmentVariables()
    {
        if (Environment == null)
        {
            return;
        }

        if (features.Count <= 0)
        {
            return;
        }


        travelCost = Environment.walkCost;
        pathingWeight = Environment.pathingWeight;

        foreach (var feature in features)
        {
            $"Checking {this} {features.Count} features: {features.ListToString()} ".LogIt();
            // Features not listed for the current environment are skipped, which happens after an
            // environment change until UpdateLocationDataStep prunes them.
            if (!Environment.validTerrainFeatures.ContainsKey(feature))
            {
                continue;
            }

            var f = Environment.validTerrainFeatures[feature];

            if (f == null)
            {
                continue;
            }

            travelCost += f.walkCostModifier;
            pathingWeight += f.pathingWeightModifier;
            // locationShape ends up as the last feature in list order whose sorting layer is
            // TerrainFeatures, and it keeps its old value if none is.
            if (f.sortingLayer == HexMapLayer.TerrainFeatures)
            {
                locationShape = feature;
            }
        }
    }

    /// <summary>
    /// Rolls resources once per generation cycle: town hexes, hexes already rolled, hexes without
    /// an environment and hexes without features are skipped. Fisheries are stocked before the
    /// resource roll.
    /// </summary>
    public void GenerateResources()
    {
        if (town != null)
        {
            return;
        }

        if (hasGeneratedResources)
        {
            return;
        }

        if (Environment == null)
        {
            return;
        }

        if (features.Count <= 0)
        {
            return;
        }

        // Water and bog features stock the hex's fisheries whenever its resources are rolled.
        foreach (var feature in features.Where(Environment.validTerrainFeatures.ContainsKey))
        {
            Environment.validTerrainFeatures[feature]?.ApplyFishResourceToLocation(this);
        }

        // Candidate list of resource templates from every valid feature; it is also where gems get
        // placed.
        var quelledResources = GetValidResources();

        // One d100 roll against resourcesChance, by default 50, decides whether any resource is
        // added; the flag below is set even when the roll fails.
        if (quelledResources.Count > 0 && utility.d100() <= resourcesChance)
        {
            // With one candidate exactly one resource is made; two candidates and three or more
            // pass different weight lists to utility.ChooseWeighted to pick the count.
            var options = quelledResources.Count;
            var num = 1;
            if (options == 2)
            {
                num = utility.ChooseWeighted(1, 1, 2);
            }

            if (options >= 3)
            {
                num = utility.ChooseWeighted(1, 1, 2, 3);
            }

            for (var i = 0; i < num; i++)
            {
                // A new object of the candidate's runtime type is made, so the shared templates in
                // validResourcesDict are never added or mutated.
                var thisResource = (Resource)Activator.CreateInstance(quelledResources.Take().GetType());
                // Both bounds are scaled and rounded to whole counts; a multiplier of 1.5 turns a
                // min of 2 into 3 and a max of 5 into 8.
                thisResource.min = Mathf.RoundToInt(thisResource.min * Constants.ResourceGenCountAntiFrustrationMultiplier);
                thisResource.max = Mathf.RoundToInt(thisResource.max * Constants.ResourceGenCountAntiFrustrationMultiplier);
                AddResource(thisResource);
            }
        }

        // Set whether or not the roll succeeded, so a failed roll isn't retried until the flag is
        // cleared.
        hasGeneratedResources = true;
    }


    /// <summary>
    /// Collects the resource templates of every feature valid in the current environment, with
    /// duplicates kept when several features list the same one.
    /// </summary>
    public List<Resource> GetValidResources()
    {
        var quelledResources = new List<Resource>();
        foreach (var feature in features)
        {
            $"Checking {this} {features.Count} features: {features.ListToString()} ".LogIt();
            if (!Environment.validTerrainFeatures.ContainsKey(feature))
            {
                continue;
            }

            var f = Environment.validTerrainFeatures[feature];

            if (f == null)
            {
                continue;
            }


            // Gem placement runs here as a side effect on every call while the feature toggle is
            // on, not only when resources are generated.
            if (Constants.FeatureToggles.GemGeneration)
            {
                f.RandomlyPlaceGems(this);
            }

            // The plain Default feature gives nothing when the hex also has hills, mountains or a
            // volcano, so the terrain feature's own list stands alone.
            if (feature == EnvironmentFeatures.Default)
            {
                if (features.ContainsAny(EnvironmentFeatures.Hill, EnvironmentFeatures.Mountain,
                        EnvironmentFeatures.VolcanoActive, EnvironmentFeatures.VolcanoDormant))
                {
                    continue;
                }
            }

            quelledResources.AddRange(f.validResourcesDict.Values);
        }

        return quelledResources;
    }

    //border code

    public void UpdateHexMapBorderBlending(Random random, Dictionary<Vector2Int, Location> world,
        bool updateNeighbors = true)
    {
        // An absent or empty world map leaves the hex unchanged and not marked dirty.
        if (world == null || world.Count <= 0)
        {
            return;
        }

        var neighbors = HexMapUtility.GetNeighborsPositions(Position);
        foreach (var neighborPos in neighbors)
        {
            // A neighbour outside the map comes back null; it skips blending but is still passed
            // to UpdateChasmData.
            world.TryGetValue(neighborPos, out var neighborLocation);
            var direction = HexMapUtility.GetDirectionOfNeighbor(Position, neighborPos);
            // Only borders between different base environments blend: water hexes may grow
            // coastline, and land hexes record a transition.
            if (neighborLocation != null && neighborLocation.baseEnvironment != baseEnvironment)
            {
                if (baseEnvironment == BaseEnvironments.BodyOfWater)
                {
                    UpdateCoastLine(random, direction, neighborLocation);
                }
                else
                {
                    UpdateTransitionBlending(direction, neighborLocation);
                }

                // The neighbour is refreshed with updateNeighbors false, so the recursion stops
                // after one level instead of bouncing back and forth.
                if (updateNeighbors)
                {
                    neighborLocation.UpdateHexMapBorderBlending(random, world, false);
                }
            }

            if (features.Contains(EnvironmentFeatures.Chasm))
            {
                UpdateChasmData(direction, neighborLocation);
            }
        }

        // Queues this hex in Game.Instance.dirtiedLocations after its edge data changes.
        Game.Instance.dirtiedLocations.Add(this);
    }

    private void UpdateCoastLine(Random random, HexDirection direction, Location neighbor)
    {
        if (baseEnvironment != BaseEnvironments.BodyOfWater)
        {
            return;
        }

        // Coast is drawn only toward strictly lower neighbours: a water hex at height 5 next to
        // one at 3 gives -2 and can roll, while equal or higher neighbours return.
        if (neighbor.GetLocationHeight() - GetLocationHeight() >= 0f)
        {
            return;
        }

        // With the default coastLineChance of 20, only rolls below 20 add the edge, so each
        // eligible edge is marked independently.
        if (utility.d100(random) < coastLineChance)
        {
            coastLine = AddEdgeData(direction, coastLine);
        }
    }

    private void UpdateTransitionBlending(HexDirection direction, Location neighbor)
    {
        // Old entries for this edge are removed first, so a neighbour that no longer qualifies
        // leaves no stale transition.
        cachedTransitionTile.Remove(direction);
        environmentTransitions.Remove(direction);
        // Only the heavier side records the blend: with own weight 5, a neighbour of weight 3 is
        // recorded, while 5 or more, or any water neighbour, is not.
        if (neighbor.Environment.hexTileTransitionWeight >= Environment.hexTileTransitionWeight ||
            neighbor.baseEnvironment == BaseEnvironments.BodyOfWater)
        {
            return;
        }

        environmentTransitions.TryAdd(direction, neighbor.baseEnvironment);
    }

    private void UpdateChasmData(HexDirection direction, Location neighbor)
    {
    }


    //visitation / searching
    public virtual void Discover()
    {
        // Sets the field directly, without raising locationKnownSet, and registers the name as a
        // Place keyword keyed by the id cast to int.
        known = true;
        Game.Instance.subjectKnowledgeManager.LearnKeyword(name, SubjectCategory.Place, (int)id);

        // Queues a hex-map UI refresh so the newly known place appears.
        HUDController.QueueUpdates(new[] { UIUpdate.HexMap });
    }

    public void AddResource(Resource r)
    {
        // The back-reference is set before Produce runs, so production can read its location.
        r.location = this;
        resources.Add(r);
        r.Produce();
    }

    public void RemoveResource(Resource r)
    {
        // Clears the back-reference; when the last resource leaves, hasGeneratedResources resets
        // so the next GenerateResources call may restock the hex.
        r.location = null;
        resources.Remove(r);
        if (resources.IsEmpty())
        {
            DLogger.Log($"Location {this} no longer has any resources in it.");
            hasGeneratedResources = false;
        }
    }

    [ForBackwardsCompatabilityWith(0, 2, 14, "October 19 2023")]
    public void RemoveLairLocationDecorations()
    {
        // Drops every decoration whose data carries the Lair tag, leaving other decorations in
        // place.
        locationDecorations.RemoveAll(x => x.decorationData.tags.Contains(LocationDecorationTag.Lair));
    }

    public void CreateDecoration(Random random, HexMapLayer layer, params LocationDecorationTag[] tags)
    {
        WorldGenerator.CreateDecoration(random, this, layer, tags);
    }

    public float GetTravelCost(Location source)
    {
        // Travel and pathing costs share GetLocationCost and differ only in the base value they
        // start from.
        return GetLocationCost(source, travelCost);
    }

    public float GetPathingCost(Location source)
    {
        return GetLocationCost(source, pathingWeight);
    }

    private float GetLocationCost(Location source, float baseCost)
    {
        // Order matters: boat modifiers replace the base, then a road or a town on this hex
        // overrides everything with 1.
        var pathingWeight = baseCost;

        pathingWeight = ApplyBoatModifiers(source, pathingWeight);
        var isRoad = HasRoad;
        if (isRoad)
        {
            pathingWeight = 1;
        }

        // GetTownAtLocation looks up by coordinates, so child places inside a town hex also cost
        // 1.
        var town = GetTownAtLocation();
        if (town != null)
        {
            pathingWeight = 1;
        }

        return pathingWeight;
    }

    /// <summary>
    /// The boat speed replaces the value rather than scaling it: a boat on this water hex is used
    /// first, and otherwise a boat on the source hex counts when both hexes are water.
    /// </summary>
    public float ApplyBoatModifiers(Location source, float value)
    {
        var boatModifier = 0f;
        if (IsWaterTile && boat != null)
        {
            boatModifier = boat.speedModifier;
        }
        else if (source != null && source.IsWaterTile && IsWaterTile && source.boat != null)
        {
            boatModifier = source.boat.speedModifier;
        }

        //Apply base pathing weight if boat modifier is zero
        if (boatModifier == 0)
        {
            // A zero result means no boat applied, or a boat with zero speed, and both fall back
            // to the incoming value.
            boatModifier = value;
        }

        return boatModifier;
    }


    /// <summary>
    /// Sets the edge's character to '1' and returns a new string; AddEdgeData(East, "000000") gives
    /// "001000" because East is index 2.
    /// </summary>
    public string AddEdgeData(HexDirection edge, string edgeData)
    {
        var directionIndex = GetDirectionIndex(edge);
        // A direction without an index leaves the data unchanged.
        if (directionIndex == -1)
        {
            return edgeData;
        }

        var edgeCode = new StringBuilder(edgeData);
        edgeCode[directionIndex] = '1';
        edgeData = edgeCode.ToString();
        return edgeData;
    }


    public void RemoveRoad()
    {
        // Clears all six edges at once; roads in neighbouring hexes aren't touched.
        road = "000000";
    }

    /// <summary>
    /// Checks only this hex's half of the edge: the other place must be a neighbour, and this hex's
    /// road character for that direction must be '1'.
    /// </summary>
    public bool HasRoadTo(Location other)
    {
        if (other == null)
        {
            return false;
        }

        if (!GetNeighbors().Contains(other))
        {
            return false;
        }

        var dir = World.GetDirectionOfNeighbor(this, other);
        // The direction's index selects the edge character; a direction without an index gives
        // false.
        var index = GetDirectionIndex(dir);
        if (index != -1)
        {
            var isRoad = road[index] == '1';
            if (isRoad)
            {
                return true;
            }

            return isRoad;
        }

        return false;
    }


    /// <summary>
    /// Maps the six hex directions clockwise from NorthWest (0) to West (5), the layout shared by
    /// road, coastLine and chasmEdges; any other value gives -1.
    /// </summary>
    public int GetDirectionIndex(HexDirection direction)
    {
        int index;
        switch (direction)
        {
            case HexDirection.NorthWest:
                index = 0;
                break;
            case HexDirection.NorthEast:
                index = 1;
                break;
            case HexDirection.East:
                index = 2;
                break;
            case HexDirection.SouthEast:
                index = 3;
                break;
            case HexDirection.SouthWest:
                index = 4;
                break;
            case HexDirection.West:
                index = 5;
                break;
            default:
                index = -1;
                break;
        }

        return index;
    }

    //location hierarchies
    public void AddChild(Location l)
    {
        // Both calls go through the ParentLocation setter so list membership and coordinates stay
        // consistent.
        l.ParentLocation = this;
    }

    public void RemoveChild(Location l)
    {
        l.ParentLocation = null;
    }

    /// <summary>
    /// Reveals one random unknown child that isn't a lair, announces it and logs it; with none
    /// eligible, nothing happens.
    /// </summary>
    public void DiscoverChildLocation()
    {
        if (Locations.Count == 0)
        {
            return;
        }

        // Lairs are excluded here; SearchTrack reveals them through tracks instead.
        var options = Locations.Where(x => x.known == false && x is not Lair).ToList();
        if (options.Count > 0)
        {
            Location chosen = options.ChooseOne();
            chosen.Discover();
            Game.Instance.Notice("Discovered " + chosen.name);
            Player.Log("Player discovered " + chosen.name);
        }
    }
    //building code

    public virtual bool AttemptBuildBuilding(Building b, Town town = null)
    {
        // The base class always builds immediately and reports success; subclasses can override to
        // add checks.
        BuildBuilding(b, town);
        return true;
    }

    protected virtual void BuildBuilding(Building newBuilding, Town town = null)
    {
        // The fact is registered before the parent is set, and OnBuilt runs last, after the
        // building knows its parent and town.
        this.Add(Facts.buildings, newBuilding);
        newBuilding.ParentLocation = this;
        newBuilding.town = town;
        newBuilding.OnBuilt();
    }

    public virtual Building ForceBuildBuilding(Building newBuilding, Town town)
    {
        // Skips any checks an AttemptBuildBuilding override adds and returns the same building for
        // chaining.
        BuildBuilding(newBuilding, town);
        return newBuilding;
    }

    public int BuildingsOfType(BuildingCategory type)
    {
        // Counts buildings whose category equals the given one; zero when none exist.
        return Buildings.Count(x => x.buildingCategory == type);
    }

    public bool HasBuilding<T>()
    {
        // Matches by type with OfType, so subclasses of T count too.
        return GetBuildingsByType<T>().Any();
    }

    public T GetBuildingByType<T>()
    {
        return Buildings.OfType<T>().FirstOrDefault();
    }

    public List<T> GetBuildingsByType<T>()
    {
        return Buildings.OfType<T>().ToList();
    }

    public bool HasBuildingAvailable<T>() where T : Building
    {
        // True only if some building of type T also reports IsAvailable.
        return GetBuildingsByType<T>().Exists(x => x.IsAvailable());
    }

    public virtual List<Building> GetBuildingsOfType(params BuildingCategory[] types)
    {
        // A building qualifies when its category matches any of the given ones; an empty array
        // returns nothing.
        return Buildings.Where(x => types.Any(y => x.buildingCategory == y)).ToList();
    }

    public List<Building> NonHouseBuildings()
    {
        // Drops Home buildings and their subclasses.
        return Buildings.Where(x => x is not Home).ToList();
    }

    public bool BuildingAlreadyExists(Type type)
    {
        // Exact runtime type match, unlike HasBuilding, so subclasses of the type don't count.
        return Buildings.Any(x => x.GetType() == type);
    }

    //distance and relationship to other locations
    public int DistanceTo(Location other)
    {
        // -1 marks a missing target; otherwise the world's hex distance is truncated to an int.
        if (other == null)
        {
            return -1;
        }

        return (int)World.DistanceInHexs(this, other);
    }

    public string DirectionTo(Location other)
    {
        return World.GetDirectionBetweenHexs(this, other);
    }

    /// <summary>
    /// Neighbours are taken around the top-level hex, so a child place reports the same ring as its
    /// parent; same-coordinate entries, including this hex and its children, are removed.
    /// </summary>
    public List<Location> GetAdjacentHexes()
    {
        if (AdjacentHexes.Count <= 0)
        {
            // Computed only while the cache is empty, so a map edge with no neighbours retries on
            // every call.
            AdjacentHexes = World.GetLocationsInRange(GetTopLevelLocation(), 1);
            AdjacentHexes.RemoveAll(hex => hex.x == x && hex.y == y);
        }

        return AdjacentHexes;
    }

    public List<Location> GetAdjacentWaterHexes()
    {
        // Filters the cached neighbours by current environment each call, so a neighbour that
        // flooded or dried is seen straight away.
        AdjacentWaterHexes = GetAdjacentHexes().Where(l => l.Environment.environment == BaseEnvironments.BodyOfWater)
            .ToList();
        return AdjacentWaterHexes;
    }

    public bool IsAdjacentTo(Vector2Int target)
    {
        // Compares against computed neighbour coordinates, so it works even when the target has no
        // Location object.
        return HexMapUtility.GetNeighborsPositions(Position).Any(spot => spot.x == target.x && spot.y == target.y);
    }

    public int GetNeighboringOceanCount()
    {
        // Counts neighbours with the Ocean feature, from 0 to 6; MitigateTempDeltaWithOceanTiles
        // turns this into a damping factor.
        return GetAdjacentHexes().Count(location => location.features.Contains(EnvironmentFeatures.Ocean));
    }

    public List<Location> GetNearbyLocationsThatCanProduceResource(ResourceType resourceType, int distance = 10)
    {
        return GetNearbyLocationsThatCanProduceResource(QuestGatherTracker.GetTypeFromEnum(resourceType), distance);
    }

    /// <summary>
    /// A hex matches when the type appears among its raw material item types or among the item
    /// types its resources create; for example, a resource creating a type of fish matches that
    /// fish's type.
    /// </summary>
    public List<Location> GetNearbyLocationsThatCanProduceResource(Type resourceType, int distance = 10)
    {
        return Game.Instance.world.GetLocationsInRange(this, distance).Where(l =>
            l.RawMaterials.Select(x => x.GetType()).Concat(l.resources.Select(x => x.creates.GetType()))
                .Distinct().Any(x => x == resourceType)).ToList();
    }

    #region Player

    /// <summary>
    /// Returns the hex within two of this one's top-level hex where the player stands, excluding
    /// this hex itself, or null.
    /// </summary>
    [CanBeNull]
    public Location PlayerNearby()
    {
        var player = Game.Instance.player;
        var current = player.currentLocation;
        // Players inside towns or indoors are never treated as nearby.
        if (current.isTown || !current.isOutside)
        {
            return null;
        }

        // Standing on a town's coordinates also counts as not nearby, even when currentLocation is
        // the outer hex.
        if (World.townDictionary.ContainsKey(current.Position))
        {
            return null;
        }

        // Range is measured from the top-level hex, so child places use their parent's position.
        var nearbyLocations = World.GetLocationsInRange(GetTopLevelLocation(), 2).Where(x => !x.IsSameHex(this));
        foreach (var nearbyLocation in nearbyLocations)
        {
            if (nearbyLocation.IsSameHex(current))
            {
                return nearbyLocation;
            }
        }

        return null;
    }

    #endregion

    /// <summary>
    /// Candidates are the top-level hex first, if it matches, then the neighbours; the first one
    /// holding no building of exactly buildingType wins, or null if none.
    /// </summary>
    public Location FindEmptyLand(BaseEnvironments landType, Type buildingType,
        EnvironmentFeatures featureType = EnvironmentFeatures.Default)
    {
        var sortedLocations = new List<Location>();
        var top = GetTopLevelLocation();
        // Default as featureType means any feature is acceptable for the top-level hex.
        var addSelf = top.Environment.environment == landType &&
                      (featureType == EnvironmentFeatures.Default || top.features.Contains(featureType));

        if (addSelf)
        {
            sortedLocations.Add(top);
        }

        // For Forest, neighbours are chosen by the feature alone and landType is ignored; for
        // anything else, only the base environment is checked.
        var isForestFeature = featureType == EnvironmentFeatures.Forest;
        if (isForestFeature)
        {
            sortedLocations.AddRange(GetAdjacentHexes().Where(x => x.features.Contains(EnvironmentFeatures.Forest)));
        }
        else
        {
            sortedLocations.AddRange(GetAdjacentHexes().Where(x => x.Environment.environment == landType));
        }

        foreach (var option in sortedLocations)
        {
            bool isAvailable = true;
            foreach (var building in option.Buildings)
            {
                if (building.GetType() == buildingType)
                {
                    isAvailable = false;
                }
            }

            if (isAvailable)
            {
                return option;
            }
        }

        return null;
    }

    public Location FindBuildingSpot(Building b)
    {
        // Buildings that declare no land list or no feature list go on this place itself.
        var landType = b.RequiredLandType();
        var features = b.RequiredFeatures();
        if (landType == null)
        {
            return this;
        }

        if (features == null)
        {
            return this;
        }

        // Land types are tried in order; within each, an empty feature list searches without a
        // feature, while otherwise each feature is tried until a spot is found.
        foreach (var l in landType)
        {
            if (features.Count == 0)
            {
                var option = FindEmptyLand(l, b.GetType());
                if (option != null)
                {
                    return option;
                }
            }

            foreach (var t in features)
            {
                var option = FindEmptyLand(l, b.GetType(), t);
                if (option != null)
                {
                    return option;
                }
            }
        }

        return null;
    }

    public bool CanAddResource(Type resourceType)
    {
        // Allows a resource only if none of exactly that type exists here.
        return resources.None(x => x.GetType() == resourceType);
    }

    public bool DoesHaveKnownResourceWithAction(AcquireAction aquireAction)
    {
        // Only resources already known count, matched by the acquire action of the item they
        // create.
        return resources.Any(r => r.known && r.creates.acquireAction == aquireAction);
    }

    public bool DoesHaveKnownResources()
    {
        return GetKnownResources().Any();
    }

    public List<Resource> GetKnownResources()
    {
        // Fisheries are left out even when known; fishing is offered through its own menu.
        return resources.Where(r => r is not Fishery && r.known).ToList();
    }


    public bool DoesHaveRawMaterials()
    {
        return RawMaterials.Count > 0;
    }

    public bool DoesHaveKnownHarvestables()
    {
        // Raw materials count regardless of knowledge, so this is true on any hex whose features
        // offer them.
        return DoesHaveRawMaterials() || DoesHaveKnownResources();
    }

    /// <summary>
    /// Unvisited places show only "Unvisited." plus visibility, temperature, exploration,
    /// resources, draft animals and the note; the detailed debug block appears only in dev mode.
    /// </summary>
    public virtual string GetToolTip()
    {
        var sb = new StringBuilder();

        if (visited || Constants.ForceLocationTooltipsViewable)
        {
            // -- Name
            sb.Append(GetDisplayName());

            //debug stuff
            if (Constants.DevMode)
            {
                // Dev-only lines show coordinates, buildings, features, height, climate and edge
                // strings for checking map generation.
                sb.Append($"\n{x},{y}");
                foreach (var building in Buildings)
                {
                    sb.Append("\n" + building.name);
                }

                sb.Append(GetResourcesTooltip());

                if (Environment != null)
                {
                    sb.Append("\nFeatures: ");
                    foreach (var feature in features)
                    {
                        if (Environment.validTerrainFeatures.ContainsKey(feature))
                        {
                            sb.Append("\n  " + Environment.validTerrainFeatures[feature].name);
                        }
                    }
                }

                sb.Append($"\nHeight: {GetLocationHeight()}");
                sb.Append($"\nMoisture: {moisture}");
                sb.Append($"\nTemperature: {temperature}");
                sb.Append("\nCoastLine: " + coastLine);
                sb.Append("\nChasmEdges: " + chasmEdges);
                if (flow != null)
                {
                    sb.Append("\nFlow: " + flow.flowIndex);
                }

                sb.Append("\n");
                sb.Append($"\nTransition Weight: {Environment.hexTileTransitionWeight}");
                sb.Append("\nNeighbor Transitions:");
                if (environmentTransitions.Count >= 0)
                {
                    foreach (var transition in environmentTransitions)
                    {
                        sb.Append("\n  " + transition.Key.ToSpacedString() + " - " + transition.Value.ToSpacedString());
                    }
                }

                sb.Append($"\nVisible to player: {visibleToPlayer}");
                sb.Append($"\nKnown: {known}");
            }
        }
        else
        {
            // Constants.ForceLocationTooltipsViewable bypasses this branch even for unvisited
            // places.
            sb.Append("Unvisited.");
        }

        // The visibility line is appended whether or not the place was visited.
        if (visibleToPlayer)
        {
            sb.Append("\n Visible");
        }
        else
        {
            sb.Append("\n Hidden");
        }

        // Empty unless visibleToPlayer, so hidden places reveal no temperature.
        sb.Append(GetTemperatureTooltip());

        if (isRaining)
        {
            sb.Append("\n Currently Raining");
        }

        sb.Append(GetExploredTooltip());
        sb.Append(GetResourcesTooltip());

        if (draftCreatures.Count > 0)
        {
            sb.Append("\nDraft Animals: ");
            foreach (var creature in draftCreatures)
            {
                sb.Append("\n  " + UITextCreature.GetName(creature));
            }
        }

        sb.Append(GetPlayerNote());

        return sb.ToString();
    }

    /// <summary>
    /// Raw materials come first, then resources already known; the section is omitted when both are
    /// empty.
    /// </summary>
    private string GetResourcesTooltip()
    {
        var sb = new StringBuilder();
        var rawMaterials = RawMaterials;
        var knownResource = resources.Where(x => x.known).ToList();

        if (rawMaterials.Count + knownResource.Count > 0)
        {
            sb.Append("\nResources: ");

            foreach (var item in rawMaterials)
            {
                sb.Append($"\n  {item}");
            }

            foreach (var resource in knownResource)
            {
                sb.Append($"\n  {resource}");
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Empty when nothing is left to explore; a hex explored to a third of the maximum shows
    /// "Explored: 33%", the value floored.
    /// </summary>
    protected string GetExploredTooltip()
    {
        if (!CanExplore)
        {
            return "";
        }

        if (ExploredAmount == 0)
        {
            return "\nUnexplored";
        }

        return $"\nExplored: {Mathf.FloorToInt(ExploredAmountNormalized * 100)}%";
    }

    /// <summary>
    /// Notable features override the environment name in the order Mountain, Iceberg, Hill; without
    /// an environment the place's own name is used.
    /// </summary>
    public virtual string GetDisplayName()
    {
        if (Environment != null)
        {
            if (features.Count > 0)
            {
                if (features.ContainsAny(EnvironmentFeatures.Mountain))
                {
                    return "Mountains";
                }

                if (features.ContainsAny(EnvironmentFeatures.IceBerg))
                {
                    return "Iceberg";
                }

                if (features.ContainsAny(EnvironmentFeatures.Hill))
                {
                    return "Hill";
                }
            }

            return Environment.name;
        }

        return name;
    }

    /// <summary>
    /// Extreme heat, heat and extreme cold are checked in that order, so only the first matching
    /// band is shown and there is no mild-cold line.
    /// </summary>
    protected string GetTemperatureTooltip()
    {
        var sb = new StringBuilder();

        if (visibleToPlayer)
        {
            var adjustedValue = GetAdjustedTemperature();
            sb.Append($"\nTemperature: {adjustedValue:N0}");

            if (adjustedValue >= Constants.weatherExtremeHeat)
            {
                sb.Append(Tag.Bad($"\nExtreme Heat, {Constants.extremeHeatStaminaLoss} Stamina"));
            }
            else if (adjustedValue >= Constants.weatherHot)
            {
                sb.Append($"\nHot, {Constants.hotStaminaLoss} Stamina");
            }
            else if (adjustedValue <= Constants.weatherExtremeCold)
            {
                sb.Append(Tag.Bad($"\nExtreme Cold, {Constants.extremeColdStaminaLoss} Stamina"));
            }
        }

        return sb.ToString();
    }

    protected string GetPlayerNote()
    {
        var note = "";
        // An empty note on a child place falls back to its parent's note.
        var playerNoteString = playerNote.IsEmpty() ? ParentLocation?.playerNote : playerNote;
        if (!playerNoteString.IsEmpty())
        {
            note = "\n<b>Notes:</b>\n " + playerNoteString;
        }

        return note;
    }


    /// <summary>
    /// Iterates a fresh list from the end, so reactions to the new item can't disturb the loop.
    /// </summary>
    public void ItemAddedToInventory(Item item)
    {
        var people = GetAllPeopleHere();
        for (var i = people.Count - 1; i >= 0; i--)
        {
            people[i].ItemAddedToGround(item);
        }
    }


    public virtual void InitializeInventory(Inventory inventory)
    {
        inventory.name = "Ground";
    }

    public virtual void GenerateInventory(Random random, Inventory inventory)
    {
    }


    public FactNodeAndLamda<Inventory> HasInventoryWithStuff()
    {
        // Fact query that holds only when the ground inventory exists and isn't empty.
        return this.Has(Facts.locationInventory).And(x => !x.IsEmpty());
    }


    /// <summary>
    /// A skirmish already here absorbs every queued newcomer; otherwise two or more patrols, or a
    /// patrol with people present, start a new one.
    /// </summary>
    public void ProcessNewcomers()
    {
        var hasSkirmish = Locations.OfType<Skirmish>().Any();
        var multipleGroups = patrolsHere.Count >= 2;
        var patrolsAndCharacters = patrolsHere.Any() && GetAllPeopleHere().Any();

        if (hasSkirmish)
        {
            var skirmish = Locations.OfType<Skirmish>().First();
            // Loops over a copy so EnterFray can change newcomers without breaking the iteration.
            foreach (var newcomer in newcomers.ToList())
            {
                skirmish.EnterFray(newcomer);
            }
        }
        else if (multipleGroups || patrolsAndCharacters)
        {
            // Constructed with this place and not stored in this method.
            new Skirmish(this);
        }

        // The queue is always emptied, even when no skirmish forms.
        newcomers.Clear();
    }

    /// <summary>
    /// Moves a character here: it leaves the old place, updates currentLocation, optionally joins
    /// peopleHere, exchanges sightings, runs player or NPC arrival logic, then tests for
    /// encounters.
    /// </summary>
    public void CharacterVisit(Random random, Character c, string reason = "", SceneSetup level = SceneSetup.None,
        bool addToPeopleHere = true)
    {
        var old = c.GetCurrentLocationOverride();

        // Re-entering the same place only ensures membership; no sightings, visit logic or
        // encounter test run.
        if (old == this)
        {
            if (addToPeopleHere)
            {
                AddPerson(c);
            }

            return;
        }

        if (old != null)
        {
            // Leaving first lets the old place run its departure hooks, such as the player's
            // inventory cleanup schedule.
            old.Leave(c);
        }

        c.currentLocation = this;

        if (addToPeopleHere)
        {
            AddPerson(c);
        }

        // Sightings happen before the visit logic, so simulations run during the visit already
        // know who is here.
        SeeEveryoneHere(c);
        if (c == Game.Instance.player)
        {
            PlayerVisitInternal(random, level);
        }
        else
        {
            NPCVisitInternal(random, c);
        }

        // Runs for every arrival, player or NPC, after the visit logic.
        TestPatrolEncounters(c);
    }

    /// <summary>
    /// Moves a patrol here; arriving at a Lair removes the patrol from the game instead of
    /// stationing it.
    /// </summary>
    public virtual void PatrolVisit(Patrol p, bool ignoreProcessing = false)
    {
        if (p.currentLocation != null)
        {
            p.currentLocation.Leave(p);
        }

        // Guards against a duplicate entry, because AddPatrol itself doesn't check.
        if (!patrolsHere.Contains(p))
        {
            AddPatrol(p);
        }

        // Lair arrival returns before currentLocation is set and before encounter processing.
        if (this is Lair)
        {
            Game.Instance.RemovePatrol(p);
            return;
        }

        p.currentLocation = this;
        // ignoreProcessing skips both the encounter test and the patrol's player search.
        if (!ignoreProcessing)
        {
            TestPatrolEncounters(p);
            p.LookForPlayer();
        }
    }

    /// <summary>
    /// This function is used to test if this location has any specifically configured encounters to trigger.
    /// This function also sets iTravler component isSkipped equal to the results.
    /// </summary>
    /// <param name="iTraveler">The traveler who has arrived at this location</param>
    private void TestPatrolEncounters(ITraveler iTraveler)
    {
        // Does nothing unless CheckForEncounters finds two groups, a patrol with the player or
        // people, or an existing skirmish.
        if (!CheckForEncounters())
        {
            return;
        }

        // Every patrol already here loses its turn, as does the arriving traveler below, so the
        // encounter resolves before anyone moves on.
        foreach (var patrol in patrolsHere)
        {
            patrol.traveler!.isSkipped = true;
        }

        // A traveler that is neither Patrol nor Character logs an error and leaves this null.
        var travelComponent = default(TravelComponent);
        if (iTraveler is Patrol patrol1)
        {
            travelComponent = patrol1.traveler;
        }
        else if (iTraveler is Character c)
        {
            travelComponent = c.traveler;
        }
        else
        {
            DLogger.Error(113, "Could not find a Travel Component on the passed ITraveler.", ProcessTag.Locations);
        }


        travelComponent!.isSkipped = true;

        // The arrival is queued for ProcessNewcomers, and the place is marked dirty only once.
        newcomers.Add(iTraveler);
        var list = Game.Instance.dirtiedLocations;
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    private bool CheckForEncounters()
    {
        var multipleGroups = patrolsHere.Count >= 2;
        // Compares the player's currentLocation by reference, so the player inside a child place
        // doesn't count for the parent.
        var patrolAndPlayer = patrolsHere.Any() && Game.Instance.player.currentLocation == this;
        var patrolsAndCharacters = patrolsHere.Any() && GetAllPeopleHere().Any();
        var hasSkirmish = Locations.OfType<Skirmish>().Any();
        return multipleGroups || patrolAndPlayer || patrolsAndCharacters || hasSkirmish;
    }

    /// <summary>
    /// Marks the visit and simulates the place before followers arrive; HexExploration entry opens
    /// the ground inventory when it holds items.
    /// </summary>
    protected virtual void PlayerVisitInternal(Random random, SceneSetup level)
    {
        var player = Game.Instance.player;
        lastVisit = Game.Instance.Now;
        known = true;
        visited = true;

        this.Simulate(random, SimContext.PlayerIsHere);
        // player.currentLocation is already this place, set by CharacterVisit; followers get visit
        // logic but aren't added to peopleHere.
        foreach (var character in player.followers)
        {
            player.currentLocation.CharacterVisit(random, character, "with player", level, addToPeopleHere: false);
        }

        if (level == SceneSetup.HexMap)
        {
            Player.Log("Player moved to hex " + NameAndPosition + ".");
        }

        if (level == SceneSetup.HexExploration)
        {
            Player.Log("Player entered " + NameAndPosition + ".");
            // Unscheduling cancels the pending ground-inventory destruction that OnPlayerLeave
            // scheduled.
            if (HasInventoryWithStuff())
            {
                Game.Instance.DescheduleEvent(this);
                InventorySystemWindow.ShowAllInventories();
            }
        }

        LoggerEx.Log("Arrived " + name);
        if (this is Town)
        {
            LoggerEx.Log("Moving to town center.");
        }
        else
        {
            LoggerEx.Log("Moving to " + name);
        }

        // Clears the selected NPC so the previous place's conversation target doesn't carry over.
        Game.Instance.ClearCurrentNPC();
    }

    protected virtual void NPCVisitInternal(Random random, Character c)
    {
        // NPCs are simulated on arrival only while the player is in the same place.
        if (Game.Instance?.player?.currentLocation == this)
        {
            c.Simulate(random, SimContext.PlayerIsHere);
        }
    }

    protected virtual void NPCLeaveInternal(Character c)
    {
    }

    /// <summary>
    /// Picks one temperature band, checked heat first, and scales its constant by the matching
    /// resistance; 25 heat resistance gives a factor of 0.75.
    /// </summary>
    public float CalculateStaminaLossFromTemp()
    {
        var temperature = GetAdjustedTemperature();
        var adjustedStaminaLoss = 0f;

        // Resistance is read as a percentage: 100 gives 0 and removes the effect entirely.
        float heat = 1f - Game.Instance.player.GetTotalStatValue(Stat.ResistanceHeat) / 100;
        float cold = 1f - Game.Instance.player.GetTotalStatValue(Stat.ResistanceCold) / 100;

        if (temperature >= Constants.weatherExtremeHeat)
        {
            adjustedStaminaLoss = Constants.extremeHeatStaminaLoss * heat;
        }
        else if (temperature >= Constants.weatherHot)
        {
            adjustedStaminaLoss = Constants.hotStaminaLoss * heat;
        }
        else if (temperature <= Constants.weatherExtremeCold)
        {
            adjustedStaminaLoss = Constants.extremeColdStaminaLoss * cold;
        }

        return adjustedStaminaLoss;
    }

    /// <summary>
    /// Applies the temperature stamina change to the player; dev mode skips it entirely.
    /// </summary>
    public void AffectPlayerStamina()
    {
        if (Constants.DevMode)
        {
            return;
        }

        var adjustedStaminaLoss = CalculateStaminaLossFromTemp();

        if (adjustedStaminaLoss != 0f)
        {
            var playerBuffs = Game.Instance.player.buffs.buffs.Where(x => x.template is not null).ToList();
            // These buff checks read the raw temperature field rather than the adjusted one, and
            // at exactly 0 both checks run.
            if (temperature >= 0f)
            {
                if (playerBuffs.Exists(x => x.template.Id == "9"))
                {
                    adjustedStaminaLoss = 0f;
                }
            }

            if (temperature <= 0f)
            {
                if (playerBuffs.Exists(x => x.template.Id == "10"))
                {
                    adjustedStaminaLoss = 0f;
                }
            }
        }

        // Overexertion is triggered before the change is applied when the sum would drop below
        // zero; the stamina is changed either way.
        if (Game.Instance.player.Stamina + adjustedStaminaLoss < 0f)
        {
            Game.Instance.player.DoOverexertion();
        }

        Game.Instance.player.Stamina += adjustedStaminaLoss;
    }

    public void AddPerson(Character character)
    {
        // Duplicates are ignored, so repeated visits don't list a person twice.
        if (peopleHere.Contains(character))
        {
            return;
        }

        peopleHere.Add(character);
    }

    public void RemovePerson(Character character)
    {
        peopleHere.Remove(character);
    }

    public void AddPatrol(Patrol patrol)
    {
        // No duplicate check here; PatrolVisit checks before calling.
        patrolsHere.Add(patrol);
    }

    public void RemovePatrolFromHere(Patrol patrol)
    {
        // Clears the patrol's currentLocation as well as removing it from this place's list.
        patrol.currentLocation = null;
        patrolsHere.Remove(patrol);
    }

    /// <summary>
    /// Both directions of sighting are recorded for everyone returned by GetAllPeopleHere, which
    /// already excludes prisoners.
    /// </summary>
    public virtual void SeeEveryoneHere(Character c)
    {
        var people = GetAllPeopleHere();
        for (var i = people.Count - 1; i >= 0; i--)
        {
            var target = people[i];
            c.See(target);
            target.See(c);
        }
    }

    public void Leave(Character c)
    {
        // Removal happens first, so even during a battle the person leaves the list; only the
        // leave hooks are skipped then.
        RemovePerson(c);

        if (Game.Instance.sceneSetup == SceneSetup.InsideBattle)
        {
            return;
        }

        if (c is Player)
        {
            OnPlayerLeave();
        }
        else
        {
            NPCLeaveInternal(c);
        }
    }

    /// <summary>
    /// Ground items are left for one more in-game day; IsReady compares against this date when the
    /// scheduled event fires.
    /// </summary>
    public virtual void OnPlayerLeave()
    {
        if (HasInventoryWithStuff())
        {
            inventoryDestructionDate = new WorldDate(Game.Instance.Now).AddDays(1);
            Game.Instance.ScheduleEvent(this);
        }

        // Drops any trade in progress so RefreshStartMenu shows the normal menu next time.
        tradeBuilder = null;
    }

    public void Leave(Patrol p)
    {
        RemovePatrolFromHere(p);
    }

    /// <summary>
    /// Collects, filters and orders everyone present: an outside hex adds child places' occupants,
    /// while other places merge in characters the NPC registry puts here.
    /// </summary>
    public List<Character> GetAllPeopleHere()
    {
        var locationPeople = new List<Character>();
        locationPeople.AddRange(peopleHere);
        if (IsOutsideHex())
        {
            foreach (var subLocation in Locations)
            {
                locationPeople.AddRange(subLocation.peopleHere);
            }
        }
        else
        {
            // AddRangeDistinct keeps characters already in peopleHere from appearing twice.
            var people = NPCs.Characters.GetAllCharactersAt(this);
            locationPeople.AddRangeDistinct(people);
        }


        // Imprisoned characters are dropped so they can't be met, seen or simulated as present.
        locationPeople = locationPeople.Where(p => !p.IsImprisoned).ToList();

        // Order matters to callers such as menus: the current NPC first, then by quest
        // involvement, then by relationship.
        locationPeople.Sort(SortPeopleAtLocation);


        return locationPeople;
    }

    /// <summary>
    /// Debug helper that logs each person at the player's location with knowledge of the player,
    /// job and current timeline action.
    /// </summary>
    [UsedImplicitly]
    private static void WhoIsHere()
    {
        foreach (var character in Game.Instance.player.currentLocation.GetAllPeopleHere())
        {
            if (Game.Instance.player != null)
            {
                var node = Timelines.GetNode(character);
                Debug.Log($"NPC {character.name} currently knows me: {character.Knows(Game.Instance.player)} works as: {character.JobDescription} currently doing: {node.Action}");
            }
        }
    }

    private static int SortPeopleAtLocation(Character x, Character y)
    {
        if (x == Game.Instance.CurrentNPC)
        {
            return -1;
        }

        if (y == Game.Instance.CurrentNPC)
        {
            return 1;
        }

        var xQuestCount = QuestSystem.GetCurrentInvolvedQuests(x).Count;
        // This holds y's quest count minus x's: if x has 1 and y has 3, it returns 2, placing y
        // first, so more involved characters sort earlier.
        var yQuestCount = QuestSystem.GetCurrentInvolvedQuests(y).Count - xQuestCount;
        if (yQuestCount != 0)
        {
            return yQuestCount;
        }

        return SortByRelationshipToMe(x, y);
    }

    /// <summary>
    /// Characters with a relationship to the player come before those without, and stronger
    /// relationships come first; two without relationships tie.
    /// </summary>
    private static int SortByRelationshipToMe(Character x, Character y)
    {
        if (x.RelationshipWithPlayer() == null && y.RelationshipWithPlayer() == null)
        {
            return 0;
        }

        if (x.RelationshipWithPlayer() == null && y.RelationshipWithPlayer() != null)
        {
            return 1;
        }

        if (y.RelationshipWithPlayer() == null && x.RelationshipWithPlayer() != null)
        {
            return -1;
        }

        if (x.RelationshipWithPlayer().strength > y.RelationshipWithPlayer().strength)
        {
            return -1;
        }

        if (x.RelationshipWithPlayer().strength < y.RelationshipWithPlayer().strength)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Only a top-level, non-town place flagged as outside counts, so every child place returns
    /// false.
    /// </summary>
    public bool IsOutsideHex()
    {
        //A town is the only location that by definition is always NOT outside "hex"
        if (isTown)
        {
            return false;
        }

        //A location with no parent is the top level location whose property of outside or not can be set
        if (ParentLocation == null && isOutside)
        {
            return true;
        }

        return false;
    }

    #region Get Special Location Kinds

    public Town GetTownAtLocation()
    {
        // Looked up by coordinates, so child places in a town hex return that town.
        return World.GetTown(x, y);
    }

    public Town GetClosestTown()
    {
        return World.GetClosest(this, World.towns);
    }

    public TownRuins GetRuinsAtLocation()
    {
        return World.GetRuins(x, y);
    }

    public Lair GetLairAtLocation()
    {
        return World.GetLair(x, y);
    }

    public List<Lair> GetLairsInRange()
    {
        // Candidates come from the widest lair range, then each lair keeps only if this place is
        // within its own range: a lair of range 3 at distance 4 is dropped.
        return World.GetLocationsInRange(this, Constants.MaxLairRange, false, true, false).OfType<Lair>()
            .Where(lair => DistanceTo(lair) <= lair.GetRange()).ToList();
    }

    #endregion

    public Location GetTopLevelLocation()
    {
        // Walks parent links until the root; a place without a parent returns itself.
        var loc = this;

        utility.While(() => loc.ParentLocation != null, () => loc = loc.ParentLocation);

        return loc;
    }

    public List<Location> GetNeighbors()
    {
        return World.GetNeighbors(this);
    }

    /// <summary>
    /// Each direction getter asks the world for the neighbour in that direction.
    /// </summary>
    public Location GetNorthEast()
    {
        return World.GetNeighborByDirection(this, HexDirection.NorthEast);
    }

    public Location GetNorthWest()
    {
        return World.GetNeighborByDirection(this, HexDirection.NorthWest);
    }

    public Location GetSouthEast()
    {
        return World.GetNeighborByDirection(this, HexDirection.SouthEast);
    }

    public Location GetSouthWest()
    {
        return World.GetNeighborByDirection(this, HexDirection.SouthWest);
    }

    public Location GetEast()
    {
        return World.GetNeighborByDirection(this, HexDirection.East);
    }

    public Location GetWest()
    {
        return World.GetNeighborByDirection(this, HexDirection.West);
    }


    //return location description
    public string NameAsDescription()
    {
        // Checks run in a fixed priority and the first matching feature wins, so a forest on a
        // hill reads "into the forests"; the base environment is the fallback.
        if (features.Contains(EnvironmentFeatures.Forest))
        {
            return "into the forests";
        }

        if (features.Contains(EnvironmentFeatures.Foliage))
        {
            return "into the brush";
        }

        if (features.Contains(EnvironmentFeatures.Cactus))
        {
            return "into the cactus";
        }

        if (features.Contains(EnvironmentFeatures.IceBerg))
        {
            return "into the Iceberg ridden ocean";
        }

        if (features.Contains(EnvironmentFeatures.Ocean))
        {
            return "along the ocean";
        }

        if (features.Contains(EnvironmentFeatures.Lake))
        {
            return "along the lake";
        }

        if (features.Contains(EnvironmentFeatures.Mountain))
        {
            return "up the mountain";
        }

        if (features.Contains(EnvironmentFeatures.Hill))
        {
            return "into the hills";
        }

        if (features.Contains(EnvironmentFeatures.Chasm))
        {
            return "into the ravine";
        }

        if (features.Contains(EnvironmentFeatures.VolcanoActive))
        {
            return "up the volcano";
        }

        if (features.Contains(EnvironmentFeatures.VolcanoDormant))
        {
            return "up the volcano";
        }

        if (features.Contains(EnvironmentFeatures.AshCovered))
        {
            return "into the ash-covered landscape";
        }

        switch (Environment.environment)
        {
            case BaseEnvironments.Desert:
                return "into the desert";
            case BaseEnvironments.Tundra:
                return "into the tundra";
            case BaseEnvironments.Plains:
                return "into the plains";
            case BaseEnvironments.Grasslands:
                return "into the grasslands";
            case BaseEnvironments.Bog:
                return "through the swamp";
            case BaseEnvironments.BodyOfWater:
                return "along the body of water";
            default:
                // Unlisted environments fall back to their lowercased enum name.
                return "into the " + Environment.environment.ToString().ToLower();
        }
    }

    //return location description
    public string LocationDescription()
    {
        // Same priority scheme as NameAsDescription with phrases for where something is located.
        if (features.Contains(EnvironmentFeatures.Forest))
        {
            return "in an old wood";
        }

        if (features.Contains(EnvironmentFeatures.Foliage))
        {
            return "in a cluster of brush";
        }

        if (features.Contains(EnvironmentFeatures.Cactus))
        {
            return "in a copse of cactus";
        }

        if (features.Contains(EnvironmentFeatures.Ocean))
        {
            return "on a small island";
        }

        if (features.Contains(EnvironmentFeatures.Lake))
        {
            return "along a lake";
        }

        if (features.Contains(EnvironmentFeatures.Mountain))
        {
            return "deep in a mountain";
        }

        if (features.Contains(EnvironmentFeatures.Hill))
        {
            return "up in the hill country";
        }

        if (features.Contains(EnvironmentFeatures.Chasm))
        {
            return "down in the ravines";
        }

        if (features.Contains(EnvironmentFeatures.VolcanoActive))
        {
            return "deep in an active volcano";
        }

        if (features.Contains(EnvironmentFeatures.VolcanoDormant))
        {
            return "deep in an dormant volcano";
        }

        if (features.Contains(EnvironmentFeatures.AshCovered))
        {
            return "in an ashen landscape";
        }

        switch (Environment.environment)
        {
            case BaseEnvironments.Desert:
                // Picks a fresh random phrase on each call, so repeated descriptions of the same
                // desert can differ.
                return utility.Choose("near a desert oasis", "deep in the dunes", "hidden in the sandy wasteland");
            case BaseEnvironments.Tundra:
                return "up in the tundra";
            case BaseEnvironments.Plains:
                return "in a plain";
            case BaseEnvironments.Grasslands:
                return "in a grassland";
            case BaseEnvironments.Bog:
                return "through the bog";
            case BaseEnvironments.BodyOfWater:
                return "along a body of water";
            default:
                return "in a " + Environment.environment.ToString().ToLower();
        }
    }

    //return location description
    public string TerrainDescription()
    {
        // A road takes precedence over every feature, so a forest hex with a road reads as a road.
        if (HasRoad)
        {
            return utility.Choose("along the road", "where the road bends");
        }

        if (features.Contains(EnvironmentFeatures.Forest))
        {
            return utility.Choose("among the trees", "through the bramble");
        }

        if (features.Contains(EnvironmentFeatures.Foliage))
        {
            return utility.Choose("through the bramble", "in the bushes");
        }

        if (features.Contains(EnvironmentFeatures.Cactus))
        {
            return utility.Choose("among the Cactus", "through the tumbleweed");
        }

        if (features.Contains(EnvironmentFeatures.Ocean))
        {
            return utility.Choose("along the shoreline", "in the shallows", "on the beach");
        }

        if (features.Contains(EnvironmentFeatures.Lake))
        {
            return utility.Choose("along the shoreline", "in the shallows", "on the beach");
        }

        if (features.Contains(EnvironmentFeatures.Mountain))
        {
            return utility.Choose("along a pass", "at a clifftop", "scaling the cliffs", "among the rocks");
        }

        if (features.Contains(EnvironmentFeatures.Hill))
        {
            return utility.Choose("atop the hills", "climbing the hills", "coming down the hills");
        }

        if (features.Contains(EnvironmentFeatures.Chasm))
        {
            return utility.Choose("within the ravines", "among the rocks", "approaching the caverns");
        }

        if (features.Contains(EnvironmentFeatures.VolcanoActive))
        {
            return utility.Choose("at a clifftop", "scaling the cliffs", "among the rocks",
                "overlooking a lava filled crater");
        }

        if (features.Contains(EnvironmentFeatures.VolcanoDormant))
        {
            return utility.Choose("along a pass", "at a clifftop", "scaling the cliffs", "among the rocks",
                "overlooking a large crater");
        }

        if (features.Contains(EnvironmentFeatures.AshCovered))
        {
            return "within an ashen covered landscape";
        }

        switch (Environment.environment)
        {
            case BaseEnvironments.Desert:
                return utility.Choose("in the open", "among the dunes", "among the rocks");
            case BaseEnvironments.Tundra:
                return utility.Choose("in the open", "among the snow", "in the drifts");
            case BaseEnvironments.Plains:
                return utility.Choose("through the scrub brush", "in the open", "through the long grass");
            case BaseEnvironments.Grasslands:
                return utility.Choose("crossing a meadow", "along the path", "through the long grass");
            case BaseEnvironments.Bog:
                return utility.Choose("in the mist", "by the bogs", "crossing the mud");
            case BaseEnvironments.BodyOfWater:
                return utility.Choose("along the shoreline", "in the shallows", "on the beach");
            default:
                return "in the open";
        }
    }

    public string AsDestination()
    {
        string d = "heading home";
        // The second assignment always replaces the first, so non-town places read "on a walk"
        // plus NameAsDescription.
        d = "on a walk " + NameAsDescription();

        if (this is Town)
        {
            d = "heading to " + name;
        }

        return d;
    }

    public virtual string GetDescription()
    {
        // With nothing explored only this header is returned, hiding features, resources and the
        // last visit.
        string d = string.Format(Tag.TownName("Explored: {0}"), ExploredAmount);
        if (ExploredAmount == 0)
        {
            return d;
        }

        foreach (var f in features)
        {
            d += "\n" + f.ToSpacedString();
        }

        foreach (var resource in resources)
        {
            if (resource.known)
            {
                d += "\n" + resource.name;
            }
        }

        // Age since the last player visit, shown in the largest fitting time unit; never-visited
        // places omit it.
        if (lastVisit != null)
        {
            d += $"\nLast visit:\n{TimeUIText.GetAgeInLargestTimeUnit(Game.Instance.Now - lastVisit)}";
        }

        return d;
    }

    public virtual void DisplayLocationStats()
    {
        // Clearing first means a Building, which returns right after, leaves the stats panel
        // empty.
        Messenger.Broadcast(Events.ClearAllTownStatsData);

        if (this is Building)
        {
            return;
        }

        // A town on this hex takes over the panel, so the rest applies only to wilderness and
        // ruins.
        var town = GetTownAtLocation();
        if (town != null)
        {
            town.DisplayLocationStats();
            return;
        }

        Messenger<string>.Broadcast(Events.UpdateTownStatsTitle,
            string.Format(Tag.TownName("Explored: {0}"), ExploredAmount));
        Messenger<string>.Broadcast(Events.UpdateTownStatsSize, "");
        // Temperature is read from the world dictionary entry at this Position, that is, the hex
        // registered there.
        Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "Temperature",
            World.locationDictionary[Position].GetAdjustedTemperature().ToString("N0"));


        foreach (var f in features)
        {
            if (f != EnvironmentFeatures.Default)
            {
                Messenger<string, string>.Broadcast(Events.AddTownStatsStatRow, "", f.ToSpacedString());
            }
        }

        var hasUndiscoveredLair = childLocations.Any(x => x is Lair { dungeon.known: false });
        if (hasUndiscoveredLair)
        {
            Messenger<string>.Broadcast(Events.AddTownStatsEconomyRow, $"[?] Explore 1+");
        }

        foreach (var raw in RawMaterials)
        {
            Messenger<string>.Broadcast(Events.AddTownStatsEconomyRow, raw.GetName());
        }

        foreach (var res in resources)
        {
            // Resources stay hidden until exploration catches up: with knownSkillRequired 40 and
            // ExploredAmount 25 the row reads "[?] Explore 40+".
            var minimumExploredAmount = res.creates.knownSkillRequired;
            var resourceRow = "";
            if (minimumExploredAmount > ExploredAmount)
            {
                resourceRow = $"[?] Explore {minimumExploredAmount}+";
            }
            else
            {
                resourceRow = $"{res.name} ({res.ResourcesLeftCount()})";
            }

            Messenger<string>.Broadcast(Events.AddTownStatsEconomyRow, resourceRow);
        }


        foreach (var b in Buildings)
        {
            Messenger<string>.Broadcast(Events.AddTownStatsEconomyRow, b.name);
        }
    }

    public virtual Race GetMajorRace(Random random)
    {
        return Race.GetRandomPrimaryMonsterInWorld(random);
    }

    /// <summary>
    /// Water, lava, or an existing lair or town on these coordinates make the hex unavailable.
    /// </summary>
    public bool IsInhabitableAndAvailable()
    {
        if (Environment.environment == BaseEnvironments.BodyOfWater)
        {
            return false;
        }

        if (Environment.environment == BaseEnvironments.Lava)
        {
            return false;
        }

        if (Game.Instance.world.lairDictionary.ContainsKey(new Vector2Int(x, y)))
        {
            return false;
        }

        if (Game.Instance.world.townDictionary.ContainsKey(new Vector2Int(x, y)))
        {
            return false;
        }


        return true;
    }

    public bool CanSupportTown()
    {
        if (Environment.environment == BaseEnvironments.BodyOfWater)
        {
            return false;
        }

        if (Environment.environment == BaseEnvironments.Lava)
        {
            return false;
        }

        var neighborCount = 6;
        // Fewer than six neighbours means the hex sits at the map's edge, which rules out a town.
        if (GetNeighbors().Count < neighborCount)
        {
            return false;
        }

        // Spacing rule: with a TownMinimumDistance of 5, any town within 4 hexes blocks this one.
        if (Game.Instance.world.GetTownsByHexDistance(this, Constants.TownMinimumDistance - 1).Count > 0)
        {
            return false;
        }

        return true;
    }


    public virtual int CalculateTownDesirability()
    {
        var score = 0;
        foreach (var condition in townDesirableConditions)
        {
            // Scores are summed without limits, so conditions may add or subtract.
            score += condition.CalculateDesirability(this);
        }

        return score;
    }


    public override string ToString()
    {
        // Used in logs as name plus coordinates.
        return $"{name} {x},{y}";
    }

    public virtual string GetHexDebugText()
    {
        return $"{x},{y}";
    }

    public string NameAndPosition => $"{name} ({x},{y})";

    /// <summary>
    /// Same coordinates means same hex, so a place and its children compare equal here.
    /// </summary>
    public bool IsSameHex(Location target)
    {
        if (target == null)
        {
            return false;
        }

        return x == target.x && y == target.y;
    }

    /// <summary>
    /// Height is the top-level hex's environment height, plus the largest feature modifier, plus
    /// accumulated adjustments: environment 2 with features 3 and 1 and an adjustment of -1 gives
    /// 4.
    /// </summary>
    public int GetLocationHeight()
    {
        var topLocation = GetTopLevelLocation();
        var baseEnvironmentHeightModifier = topLocation.Environment.height;
        var maxFeatureHeightModifier = 0;
        var heightModifier = topLocation.modifiedHeight;

        foreach (var feature in topLocation.features)
        {
            if (topLocation.Environment.validTerrainFeatures.ContainsKey(feature))
            {
                var terrainFeature = topLocation.Environment.validTerrainFeatures[feature];
                // The maximum starts at 0, so negative feature modifiers never lower the height.
                if (terrainFeature.heightModifier >= maxFeatureHeightModifier)
                {
                    maxFeatureHeightModifier = terrainFeature.heightModifier;
                }
            }
        }

        return baseEnvironmentHeightModifier + maxFeatureHeightModifier + heightModifier;
    }

    public void ModifyHeight(int adjustment)
    {
        // Adjustments accumulate and persist through saves via DataRow.modifiedHeight.
        modifiedHeight += adjustment;
    }


    public bool TerrainShouldDarkenMap()
    {
        // Bogs, forests and mountains on the top-level hex darken the map.
        var topLocation = GetTopLevelLocation();

        if (topLocation.Environment.environment == BaseEnvironments.Bog)
        {
            return true;
        }

        if (topLocation.features.Contains(EnvironmentFeatures.Forest))
        {
            return true;
        }

        if (topLocation.features.Contains(EnvironmentFeatures.Mountain))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Lets callers write var (x, y) = location.
    /// </summary>
    public void Deconstruct(out int x, out int y)
    {
        (x, y) = (this.x, this.y);
    }


    /// <summary>
    /// Tags this place for text generation; subclasses can add more.
    /// </summary>
    public virtual List<string> ContextTags => new Facet() { "location" };

    public static ITextGenContext GetRandomLocation()
    {
        return Game.Instance.world.locations.ChooseOne();
    }

    public virtual List<string> GetRequiredTags()
    {
        return new Facet() { "location" };
    }

    public void OnPlayerFirstVisit()
    {
        OnPlayerFirstVisitInternal();
    }

    protected virtual void OnPlayerFirstVisitInternal()
    {
    }


    /// <summary>
    /// Called whenever the player visits this location.
    /// </summary>
    public void OnPlayerVisit(Random random, WorldDateDifference time)
    {
        // Only top-level hexes produce here, and only known non-fishery resources, because
        // GetKnownResources excludes fisheries.
        if (parentLocation == null)
        {
            // Produce undiscovered resources because if you know about the resource you probably know how to find it and will be checking it out
            var knownResources = GetKnownResources();


            foreach (var resource in knownResources)
            {
                resource.Produce();
            }
        }

        // At most one monthly refresh per visit; lastRefreshed moves to now right after, so a long
        // absence still yields only one.
        if (IsReadyToRefresh())
        {
            OnRefreshMonthly();
            lastRefreshed = Game.Instance.Now;
        }

        // Expired facts are removed before subclasses react, so visit hooks see current facts.
        Facts.RemoveExpiredFacts();
        OnPlayerVisitInternal(random, time);

        // Everyone present is simulated after the subclass hook, with the player-is-here context.
        foreach (var c in GetAllPeopleHere())
        {
            c.Simulate(random, SimContext.PlayerIsHere);
        }
    }

    protected virtual void OnPlayerVisitInternal(Random random, WorldDateDifference time)
    {
    }

    /// <summary>
    /// Marks every patrol and person present as skipping their next travel turn.
    /// </summary>
    public void SkipAllTravelerTurns()
    {
        var travelers = patrolsHere.Select(x => x.traveler).ToList();
        travelers.AddRange(GetAllPeopleHere().Select(x => x.traveler).ToList());

        foreach (var patrol in travelers)
        {
            patrol.isSkipped = true;
        }
    }

    /// <summary>
    /// Called once per day if the player is nearby this location.
    /// </summary>
    public void OnPlayerNearby(WorldDateDifference time)
    {
        // Climate is updated only on top-level hexes: modifiers first, then variance, wind,
        // moisture, map effects and flow, so moisture uses the temperature the modifiers just set.
        if (ParentLocation == null)
        {
            ProcessLocationModifiers(time);
            ApplyTemperatureVariance();
            UpdateLocalWind(time);
            UpdateMoisture(time);
            UpdateMapEffects(time);
            flow?.OnPassTime(time);
        }

        OnPlayerNearbyInternal(time);

        // Uses the shared utility random, not a caller-supplied one, for the nearby simulation.
        foreach (var c in GetAllPeopleHere())
        {
            c.Simulate(Defiance.utility.random, SimContext.PlayerIsNearby);
        }
    }

    protected virtual void OnPlayerNearbyInternal(WorldDateDifference time)
    {
    }

    /// <summary>
    /// Changes moisture over the elapsed time: rain adds per storm in range, while dry spells
    /// subtract in heat or drift toward the environment's midpoint otherwise.
    /// </summary>
    private void UpdateMoisture(WorldDateDifference time)
    {
        if (Environment == null)
        {
            return;
        }

        // Baseline temperature leaves out the random variance, so drying doesn't jitter with it.
        var adjustedValue = GetAdjustedBaselineTemperature();
        var hours = time.InPartialHours;
        // Capped at one day, so a long skip changes moisture no more than a single day would.
        hours = Math.Min(hours, WorldDate.hoursPerDay);

        if (isRaining)
        {
            var stormCount = 0;
            foreach (var storms in World.storms)
                if (World.IsInStormRange(this, storms))
                {
                    stormCount++;
                }

            // Rain adds stormCount per full day: a whole day with two storms in range adds 2, and
            // half a day adds 1.
            moisture += hours * stormCount / WorldDate.hoursPerDay;
        }
        else
        {
            // A full day of extreme heat removes 1 and a full day of heat removes 0.5.
            if (adjustedValue >= Constants.weatherExtremeHeat)
            {
                moisture -= hours / WorldDate.hoursPerDay;
            }
            else if (adjustedValue >= Constants.weatherHot)
            {
                moisture -= hours * moistureSettleSpeed / WorldDate.hoursPerDay;
            }
            else
            {
                // Moves toward the midpoint without overshooting, by at most hours divided by
                // hoursPerDay squared times moistureSettleSpeed, so a whole day moves 0.5 divided
                // by hoursPerDay.
                moisture = Mathf.MoveTowards(moisture, Environment.GetMoistureRangeMidpoint(),
                    hours / WorldDate.hoursPerDay * moistureSettleSpeed / WorldDate.hoursPerDay);
            }
        }
    }


    private void UpdateMapEffects(WorldDateDifference time)
    {
        // Runs backwards so RemoveAt on an expired effect doesn't skip the next entry; each effect
        // ages before its expiry is checked.
        for (var i = mapEffects.Count - 1; i >= 0; i--)
        {
            mapEffects[i].OnPassTime(time);
            if (!mapEffects[i].IsExpired())
            {
                continue;
            }

            mapEffects.RemoveAt(i);
        }
    }

    /// <summary>
    /// Called only once per month at max for each location.
    /// </summary>
    public virtual void OnRefreshMonthly()
    {
    }

    /// <summary>
    /// Called once a month to check if location modifiers should updated
    /// </summary>
    /// <returns></returns>
    public bool IsReadyToRefresh()
    {
        // True once at least one whole month has passed since lastRefreshed.
        return (Game.Instance.Now - lastRefreshed).InMonths >= 1;
    }

    public bool IsReady()
    {
        // Scheduler check: true once the ground-inventory destruction date set by OnPlayerLeave
        // has arrived.
        return Game.Instance.Now >= inventoryDestructionDate;
    }

    public virtual void OnProcessed()
    {
    }

    public float GetAdjustedMoisture()
    {
        // Raw moisture plus each valid feature's moisture modifier, when an environment exists,
        // plus every static modifier; rolling modifiers are already folded into moisture.
        var adjustedValue = moisture;
        if (Environment != null)
        {
            foreach (var feature in features)
            {
                if (Environment.validTerrainFeatures.ContainsKey(feature))
                {
                    var terrainFeature = Environment.validTerrainFeatures[feature];
                    adjustedValue += terrainFeature != null ? terrainFeature.moistureModifier : 0;
                }
            }
        }

        foreach (var modifier in staticMoistureModifiers.Keys)
        {
            adjustedValue += staticMoistureModifiers[modifier].magnitude;
        }


        return adjustedValue;
    }

    public float GetAdjustedTemperature()
    {
        // Without an environment the raw temperature is returned, with no modifiers at all.
        var adjustedTemperature = temperature;

        if (Environment != null)
        {
            foreach (var modifier in staticTemperatureModifiers.Keys)
            {
                adjustedTemperature += staticTemperatureModifiers[modifier].magnitude;
            }

            foreach (var facadeTemp in facadeStaticTemperatureModifiers)
            {
                adjustedTemperature += facadeTemp.Value.magnitude;
            }

            // The world weather front is damped by nearby ocean before it is added, and then the
            // time-of-day term.
            adjustedTemperature += MitigateTempDeltaWithOceanTiles(World.GetWeatherFrontTemp());
            adjustedTemperature += GetTempDeltaForCurrentHour();
        }


        return adjustedTemperature;
    }

    public float GetAdjustedBaselineTemperature()
    {
        // Same as GetAdjustedTemperature minus the facade modifiers, which hold the random
        // variance.
        var adjustedTemperature = temperature;

        if (Environment != null)
        {
            foreach (var modifier in staticTemperatureModifiers.Keys)
            {
                adjustedTemperature += staticTemperatureModifiers[modifier].magnitude;
            }

            adjustedTemperature += MitigateTempDeltaWithOceanTiles(World.GetWeatherFrontTemp());
            adjustedTemperature += GetTempDeltaForCurrentHour();
        }


        return adjustedTemperature;
    }

    private float GetTempDeltaForCurrentHour()
    {
        // Cosine cycle by hour: at hour 0 the result is the full -midnightTempReduction, and as
        // the cosine term falls the reduction shrinks toward 0; with a reduction of 10, hour 7
        // gives about -5.3.
        var hour = Game.Instance.Now.Hour;
        var k = 0.2168f;
        var midnightTempReduction = Environment.midnightTempReduction;
        return -0.5f * midnightTempReduction * (float)Math.Cos(hour * k) - 0.5f * midnightTempReduction;
    }

    /// <summary>
    /// Neighbouring ocean softens outside temperature swings: 0 ocean neighbours keep the full
    /// value, 1 keeps 75%, 2 to 5 keep 50%, and all 6 keep 25%; a front of 8 with 3 ocean
    /// neighbours adds 4.
    /// </summary>
    public float MitigateTempDeltaWithOceanTiles(float temperature)
    {
        float usedTemp;
        switch (GetNeighboringOceanCount())
        {
            case 0:
                usedTemp = temperature;
                break;
            case 1:
                usedTemp = temperature * .75f;
                break;
            case 6:
                usedTemp = temperature * .25f;
                break;
            default:
                usedTemp = temperature * .5f;
                break;
        }

        return usedTemp;
    }

    private void ProcessLocationModifiers(WorldDateDifference time)
    {
        // Expired keys are collected and removed after each loop, because removing from a
        // dictionary while enumerating its Keys would throw.
        var tempList = new List<string>();

        foreach (var modifier in rollingMoistureModifiers.Keys)
        {
            // A rolling modifier's magnitude for the elapsed hours is added permanently to
            // moisture, and the same happens to temperature below.
            var newMagnitude = rollingMoistureModifiers[modifier].GetMagnitudeForTime(time.InPartialHours);
            moisture += newMagnitude;

            if (rollingMoistureModifiers[modifier].ShouldExpire())
            {
                tempList.Add(modifier);
            }
        }

        for (var i = 0; i < tempList.Count; i++)
        {
            rollingMoistureModifiers.Remove(tempList[i]);
        }

        tempList.Clear();


        foreach (var modifier in rollingTemperatureModifiers.Keys)
        {
            var newMagnitude = rollingTemperatureModifiers[modifier].GetMagnitudeForTime(time.InPartialHours);
            temperature += newMagnitude;

            if (rollingTemperatureModifiers[modifier].ShouldExpire())
            {
                tempList.Add(modifier);
            }
        }

        for (var i = 0; i < tempList.Count; i++)
        {
            rollingTemperatureModifiers.Remove(tempList[i]);
        }

        tempList.Clear();

        // Static modifiers only age here; their magnitudes are applied on read by the Adjusted
        // getters.
        foreach (var modifier in staticMoistureModifiers.Keys)
        {
            if (!staticMoistureModifiers[modifier].PassTimeAndCheckExpired(time.InPartialHours))
            {
                continue;
            }

            tempList.Add(modifier);
        }

        for (var i = 0; i < tempList.Count; i++)
        {
            staticMoistureModifiers.Remove(tempList[i]);
        }

        tempList.Clear();

        foreach (var modifier in staticTemperatureModifiers.Keys)
        {
            if (!staticTemperatureModifiers[modifier].PassTimeAndCheckExpired(time.InPartialHours))
            {
                continue;
            }

            tempList.Add(modifier);
        }


        for (var i = 0; i < tempList.Count; i++)
        {
            staticTemperatureModifiers.Remove(tempList[i]);
        }

        // Costs are recomputed and resources rolled again, which restocks a hex whose last
        // resource was removed.
        UpdateEnvironmentVariables();
        GenerateResources();
    }

    /// <summary>
    /// Shifts the base environment step by step until adjusted moisture fits its range, then
    /// refreshes borders and costs if anything changed.
    /// </summary>
    public void UpdateBaseEnvironment(Random random)
    {
        if (Environment == null)
        {
            return;
        }

        var redrawTiles = false;

        // A water hex that may not be ocean turns to bog and returns at once, with no border
        // refresh or cost update.
        if (!CanBecomeOcean() && baseEnvironment == BaseEnvironments.BodyOfWater)
        {
            baseEnvironment = BaseEnvironments.Bog;
            redrawTiles = true;
            return;
        }


        var currentValue = Environment.CheckMoistureOutsideRange(GetAdjustedMoisture());

        // Each step moves to the neighbouring environment on the side moisture fell out of range
        // and re-checks; if water is blocked, the loop ends on bog.
        while (currentValue != EnvironmentalRelativePosition.WithinRange)
        {
            var env = Environment.GetEnvironmentByRelativePostion(currentValue).environment;
            if (!CanBecomeOcean() && env == BaseEnvironments.BodyOfWater)
            {
                baseEnvironment = BaseEnvironments.Bog;
                currentValue = EnvironmentalRelativePosition.WithinRange;
            }
            else
            {
                baseEnvironment = env;
                currentValue = Environment.CheckMoistureOutsideRange(GetAdjustedMoisture());
            }


            // Each step prunes features and resources invalid for the new environment and removes
            // structures it can't hold.
            UpdateLocationDataStep();
            UpdateValidStructures();
            redrawTiles = true;
        }

        if (redrawTiles)
        {
            // Borders are re-blended against the whole world map, which also refreshes the
            // neighbours.
            UpdateHexMapBorderBlending(random, Game.Instance.world.locationDictionary);
            UpdateEnvironmentVariables();
        }
    }

    /// <summary>
    /// A mage tower, a road or a town keeps a hex from becoming water.
    /// </summary>
    public bool CanBecomeOcean()
    {
        if (hasMageTower)
        {
            return false;
        }

        if (HasRoad)
        {
            return false;
        }

        if (town != null)
        {
            return false;
        }

        return true;
    }

    public void UpdateLocationDataStep()
    {
        // Keeps only features the current environment lists and the resources those features still
        // match; with no feature left, Default is added so later steps see at least one.
        var newFeatures = new List<EnvironmentFeatures>();
        List<Resource> validResources = new List<Resource>();

        foreach (var feature in features)
        {
            if (Environment.validTerrainFeatures.ContainsKey(feature))
            {
                newFeatures.Add(feature);
                validResources.AddRange(CheckValidResourcesOnFeature(Environment.validTerrainFeatures[feature]));
            }
        }

        if (newFeatures.Count == 0)
        {
            newFeatures.Add(EnvironmentFeatures.Default);
        }

        features = newFeatures;
        // Resources not matched by any remaining feature are dropped.
        UpdateResources(validResources);
    }


    public List<Resource> CheckValidResourcesOnFeature(Feature feature)
    {
        return feature.GetMatchingResources(resources);
    }

    public void UpdateResources(List<Resource> validResources)
    {
        // Membership is by reference, so only the exact matched instances survive.
        List<Resource> newResources = new List<Resource>();

        foreach (var resource in resources)
        {
            if (validResources.Contains(resource))
            {
                newResources.Add(resource);
            }
        }

        resources = newResources;
    }

    public void UpdateValidStructures()
    {
        Town town = null;
        if (World.townDictionary.ContainsKey(Position))
        {
            town = World.townDictionary[Position];
        }

        // In an environment that can't hold structures, the hex loses its road and an active town
        // here is destroyed.
        if (!Environment.canHaveStructures)
        {
            if (HasRoad)
            {
                RemoveRoad();
            }

            if (town != null)
            {
                if (town.isTown)
                {
                    town.DestroyTown();
                }
            }
        }
    }

    public void ShowStartMenu(object payload = null)
    {
        // Registering the refresh as the top menu lets Menu rebuild it later.
        Menu.SetTopMenu(RefreshStartMenu);
        RefreshStartMenu();
    }

    /// <summary>
    /// An active trade takes over the whole menu; otherwise the top section depends on a town,
    /// ruins or open wilderness.
    /// </summary>
    protected virtual void RefreshStartMenu(object payload = null)
    {
        if (tradeBuilder is not null)
        {
            tradeBuilder.BuildStartMenu();
            return;
        }

        System.Action<object> topChoice;
        if (GetTownAtLocation() != null)
        {
            topChoice = CreateOutsideTownMenu;
        }
        else if (GetRuinsAtLocation() != null)
        {
            topChoice = CreateRuinsMenu;
        }
        else
        {
            Game.Instance.CheckTutorial(Tutorial.Wilderness);
            topChoice = CreateHexMenu;
        }

        // Quest options come first, the location options next, and Leave last, which is also
        // registered as the leave callback.
        AddQuestMenuOptions();
        topChoice.Invoke(null);

        Menu.MenuAdd(Tag.Highlight("Leave"), MenuOptionLeave,
            _active: true);
        Menu.RegisterMenuLeaveCallback(MenuOptionLeave);
    }

    /// <summary>
    /// Re-resolved on every access, so it follows town creation or destruction at this hex.
    /// </summary>
    private Town town => GetTownAtLocation();

    public virtual string GetLocationAudioID()
    {
        // Checked in priority order: active volcano, mountain, then base environment, with
        // grasslands ambience as the fallback.
        if (features.Contains(EnvironmentFeatures.VolcanoActive))
        {
            return "AMB_Map_Volcano";
        }

        if (features.Contains(EnvironmentFeatures.Mountain))
        {
            return "AMB_Map_Mountain";
        }

        if (baseEnvironment == BaseEnvironments.Tundra)
        {
            return "AMB_Map_Tundra";
        }

        if (baseEnvironment == BaseEnvironments.Bog)
        {
            return "AMB_Map_Bog";
        }

        if (baseEnvironment == BaseEnvironments.Desert)
        {
            return "AMB_Map_Desert";
        }

        if (baseEnvironment == BaseEnvironments.Plains)
        {
            return "AMB_Map_Plains";
        }

        return "AMB_Map_Grasslands";
    }

    public virtual FadableAudioData PlayLocationAudio(string audioID)
    {
        var data = new FadableAudioData(audioID, AmbienceFadeInTime, AmbienceFadeOutTime);
        // Returns null when MasterAudio doesn't start the sound; otherwise it fades from its
        // starting volume to full over AmbienceFadeInTime.
        data.soundResult = MasterAudio.PlaySound(data.audioID);
        if (data.soundResult == null)
        {
            return null;
        }

        data.soundResult.ActingVariation.FadeToVolume(1f, data.fadeInTime);
        return data;
    }

    public virtual List<string> GetLocationAudioOverlayIDs()
    {
        var audios = new List<string>();

        // Adjacent water body check
        var adjacentWaterHexes = GetAdjacentWaterHexes();
        // Any adjacent water adds one overlay: ocean if some water neighbour has the Ocean
        // feature, otherwise lake.
        if (adjacentWaterHexes.Any())
        {
            // Ocean check
            if (adjacentWaterHexes.Any(neighbor =>
                    neighbor.features.Contains(EnvironmentFeatures
                        .Ocean)))
            {
                audios.Add("AMB_Map_Overlay_Ocean");
            }
            // Lake check
            else
            {
                audios.Add("AMB_Map_Overlay_Lake");
            }
        }

        // Ash check
        if (features.Contains(EnvironmentFeatures.AshCovered))
        {
            audios.Add("AMB_Map_Overlay_Ash");
        }

        // Foliage check
        if (features.Contains(EnvironmentFeatures.Forest))
        {
            audios.Add("AMB_Map_Overlay_Forest");
        }
        else if (features.Contains(EnvironmentFeatures.Foliage))
        {
            audios.Add("AMB_Map_Overlay_Foliage");
        }

        // Town check
        var town = GetTownAtLocation();
        // Village maps to the small overlay and small or large towns to the medium one; any other
        // size uses the large one.
        if (town is not null)
        {
            if (town.size == TownSize.Village)
            {
                audios.Add("AMB_Map_Overlay_Town_Smll");
            }
            else if (town.size.IsOneOf(TownSize.SmallTown, TownSize.LargeTown))
            {
                audios.Add("AMB_Map_Overlay_Town_Med");
            }
            else
            {
                audios.Add("AMB_Map_Overlay_Town_Lrg");
            }
        }

        return audios;
    }

    public virtual List<FadableAudioData> PlayLocationOverlayAudio(List<string> audioIDs)
    {
        var data = new List<FadableAudioData>();
        foreach (var audioID in audioIDs)
        {
            // Sound groups already playing are skipped, so refreshing doesn't stack duplicate
            // layers.
            if (MasterAudio.IsSoundGroupPlaying(audioID))
            {
                DLogger.Log(
                    $"Tried playing location audio {audioID} but the sound group was already playing.",
                    ProcessTag.Music);
                continue;
            }

            var layerData = new FadableAudioData(audioID, AmbienceFadeInTime, AmbienceFadeOutTime);
            PlaySoundResult soundResult = MasterAudio.PlaySound(layerData.audioID);
            // A failed start is logged and skipped, so the returned list holds only layers that
            // actually play.
            if (soundResult is not null)
            {
                layerData.soundResult = soundResult;
            }
            else
            {
                DLogger.Error(569,
                    $"Could not play the location overlay audio {audioID}, due to too many Master Audio busses being used.",
                    ErrorSeverity.High, ProcessTag.Music);
                continue;
            }

            layerData.soundResult.ActingVariation.FadeToVolume(1f, layerData.fadeInTime);
            data.Add(layerData);
        }

        return data;
    }

    #region Sprites

    /// <summary>
    /// Return the background sprite for this location
    /// </summary>
    public static List<string> spriteNameTerrainMain = new List<string>
    {
        "main-tundra1",
        "main-tundra2",
        "main_lake",
        "main_ocean",
        "main_ocean2",
        "main-desert1",
        "main-desert2",
        "main-desert3",
        "main-grassland1",
        "main-hills1",
        "main-hills2",
        "main-mountain1",
        "main-plains1",
        "main-plains2",
        "main-swamp1",
        "main-swamp2",
        "main-swamp3",
        "main-swamp4",
        "main-swamp5"
    };

    /// <summary>
    /// Return the sprite for terrain backdrop
    /// </summary>
    public static List<string> spriteNameTerrainSide = new List<string>
    {
        "side-beach1",
        "side-desert1",
        "side-grass",
        "side-lake1",
        "side-mountain",
        "side-plains1",
        "side-plains2",
        "side-plains3",
        "side-swamp1",
        "side-swamp2",
        "side-tundra1",
        "side-hill01",
        "side-ocean"
    };

    /// <summary>
    /// Return the top slat sprite (hills, mountains, treelines)
    /// </summary>
    public static List<string> spriteNameTerrainTop = new List<string>
    {
        "beach",
        "desert",
        "desert2",
        "grass",
        "grass2",
        "grass3",
        "grass4",
        "grass5",
        "grass6",
        "grass7",
        "hills",
        "lake",
        "mountain",
        "mountain2",
        "mountain3",
        "mountain4",
        "ocean",
        "plains",
        "swamp",
        "swamp2",
        "swamp3",
        "tundra1",
        "tundra2",
        "tundra3"
    };

    /// <summary>
    /// Return a treeline sprite.  treeline-{n}-{season}
    /// </summary>
    public static List<string> spriteNameTreeline = new List<string>
    {
        "treeline1",
        "treeline2",
        "treeline3",
        "treeline4",
        "treeline5",
        "treeline6",
        "treeline7"
    };

    /// <summary>
    /// Main background path for the current season, picked at random among sprites matching the
    /// terrain name.
    /// </summary>
    public virtual string GetSprite()
    {
        var terrainName = TerrainSpriteName();
        return GetTerrainBackgroundBySpriteName(spriteNameTerrainMain, BackgroundImageType.Main, terrainName,
                Game.Instance.Now.Season);
    }

    public string GetBackgroundSideSprite()
    {
        var terrainName = TerrainSpriteName();
        return GetTerrainBackgroundBySpriteName(spriteNameTerrainSide, BackgroundImageType.Side, terrainName,
            Game.Instance.Now.Season);
    }

    public string GetBackgroundTopSprite()
    {
        var terrainName = TerrainSpriteName();
        return GetTerrainBackgroundBySpriteName(spriteNameTerrainTop, BackgroundImageType.Top, terrainName,
            Game.Instance.Now.Season);
    }

    public string GetTerrainBackgroundBySpriteName(List<string> searchList, BackgroundImageType type,
        string spriteName, Season season)
    {
        // Builds "{spritePath}/{type}/{sprite}-{season}", for example
        // ".../Main/main-plains2-Summer" for plains in summer.
        return $"{GetSpritePath()}/{type}/{GetRandomSpriteFromList(searchList, spriteName)}-{season.ToString()}";
    }

    public string GetRandomSpriteFromList(List<string> searchList, string spriteName)
    {
        // Case-insensitive substring match, so "Hill" finds main-hills1 and main-hills2; one of
        // the matches is chosen at random.
        return searchList.Where(x => x.IndexOf(spriteName, StringComparison.OrdinalIgnoreCase) >= 0).ToList()
            .ChooseOne();
    }

    /// <summary>
    /// Starts from the base environment, then feature checks override it in order, so later checks
    /// win: a hex with both Hill and Lake is named "Lake".
    /// </summary>
    public string TerrainSpriteName()
    {
        var terrainName = "Grass";
        switch (baseEnvironment)
        {
            case BaseEnvironments.Desert:
                terrainName = "Desert";
                break;
            case BaseEnvironments.Grasslands:
                terrainName = "Grass";
                break;
            case BaseEnvironments.Plains:
                terrainName = "Plains";
                break;
            case BaseEnvironments.Tundra:
                terrainName = "Tundra";
                break;
            case BaseEnvironments.Bog:
                terrainName = "Swamp";
                break;
            case BaseEnvironments.BodyOfWater:
                terrainName = "Ocean";
                break;
        }

        if (features.Contains(EnvironmentFeatures.Mountain))
        {
            terrainName = "Mountain";
        }

        if (features.Contains(EnvironmentFeatures.OceanBeach))
        {
            terrainName = "Desert";
        }

        if (features.Contains(EnvironmentFeatures.Hill))
        {
            terrainName = "Hill";
        }

        if (features.Contains(EnvironmentFeatures.Ocean))
        {
            terrainName = "Ocean";
        }

        if (features.Contains(EnvironmentFeatures.Lake))
        {
            terrainName = "Lake";
        }


        return terrainName;
    }

    protected virtual string GetSpritePath()
    {
        return SpriteCache.locationBackgroundPath;
    }

    protected virtual List<string> GetSpriteList()
    {
        return spriteNameTerrainMain;
    }

    /// <summary>
    /// Active volcanoes always win; grasslands and tundra then split on mountains or forest,
    /// deserts are fixed, and bogs pick one of two maps at random; anything else uses "default".
    /// </summary>
    public virtual string GetBattleTerrainGuid()
    {
        var guidTerrainMap = "default";
        // Dormant volcanoes count as mountains for terrain selection.
        var isMountain = features.ContainsAny(EnvironmentFeatures.Mountain, EnvironmentFeatures.VolcanoDormant);
        if (features.ContainsAny(EnvironmentFeatures.VolcanoActive))
        {
            guidTerrainMap = "terrain_volcano";
        }
        else if (baseEnvironment == BaseEnvironments.Grasslands)
        {
            if (isMountain)
            {
                guidTerrainMap = IsSeasonallyBelowFreezing
                    ? "terrain_mountain_snow"
                    : "terrain_mountain";
            }
            else if (features.ContainsAny(EnvironmentFeatures.Forest))
            {
                guidTerrainMap = "terrain_forest";
            }
            else
            {
                guidTerrainMap = "terrain_grassland";
            }
        }
        else if (baseEnvironment == BaseEnvironments.Tundra)
        {
            if (isMountain)
            {
                guidTerrainMap = "terrain_mountain_snow";
            }
            else
            {
                guidTerrainMap = "terrain_tundra";
            }
        }
        else if (baseEnvironment == BaseEnvironments.Desert)
        {
            guidTerrainMap = "terrain_desert";
        }
        else if (baseEnvironment == BaseEnvironments.Bog)
        {
            guidTerrainMap = utility.RandomBool() ? "terrain_bog" : "terrain_swamp";
        }

        return guidTerrainMap;
    }

    #endregion

    protected void AddQuestMenuOptions(object payload = null)
    {
        // Each quest menu item is bound to its quest, so selecting it passes both to Select.
        foreach (var (quest, menuItem) in QuestSystem.GetAvailableMenuItems())
        {
            Menu.MenuAdd(menuItem.name, menuItem.GetTooltip(), (x) => menuItem.Select(x, quest),
                menuItem.IsActive(quest));
        }
    }

    /// <summary>
    /// Wilderness menu: tower, searchable tracks, land claim, building, visible children and lairs,
    /// interactions, fishing, boat and draft animals, in that order.
    /// </summary>
    private void CreateHexMenu(object payload = null)
    {
        //first people can always look around at the tiles and see if they can go into town
        Menu.AddOptionTower();
        var landClaim = GetLandClaim();

        foreach (var tracks in CurrentTracks.Where(x => x.IsSearchable()))
        {
            Game.Instance.CheckTutorial(Tutorial.Tracks);
            Menu.MenuAdd(tracks.GetMenuName(), tracks.GetTooltip(), "", SearchTrack, true, tracks);
        }

        // A claim is offered only if the player holds one usable here and the hex isn't already
        // claimed.
        if (landClaim != null)
        {
            if (currentClaim == null)
            {
                Menu.MenuAdd("Claim Land", "Uses a land claim to claim this land for yourself", ClaimLand,
                    true, landClaim);
            }
        }

        // Building is offered only on player-owned land and only when some Raw-category building
        // is valid here.
        if (IsOwnedByPlayer)
        {
            if (Game.Instance.GetValidBuildings(this, new List<BuildingCategory> { BuildingCategory.Raw }).Count > 0)
            {
                Menu.MenuAdd("Build a Building", "Opens a list of valid buildings to build", ValidBuildingsMenu);
            }
        }

        if (Buildings.Count > 0)
        {
            if (Buildings.Any(building => building.canVisit))
            {
                Menu.MenuAdd("Buildings", "Buildings located here", BuildingMenu);
            }
        }

        // Known children that can be visited get an entry; known lairs appear by their dungeon
        // once the dungeon itself is known.
        foreach (var loc in Locations.Where(x => x.known))
        {
            if (loc.canVisit)
            {
                Menu.MenuAdd(loc.name, loc.GetToolTip(), "", VisitLocation, true, loc);
            }
            else
            {
                if (loc is Lair lair && lair.dungeon.known)
                {
                    Menu.MenuAdd(lair.dungeon.name, lair.dungeon.GetTooltipText(), "", VisitLair, true, lair);
                }
            }
        }

        Menu.ProcessInteractions();


        // Fishing appears once exploration reaches some fishing resource's knownSkillRequired;
        // whether it's active depends on EncounterFishing's requirement.
        if (resources.Any(x => ExploredAmount >= x.creates.knownSkillRequired && x.creates.acquireAction == AcquireAction.Fish))
        {
            Menu.MenuAdd("Fish", EncounterFishing.Description(), FishMenu, EncounterFishing.MeetsRequirement());
        }

        if (boat != null)
        {
            if (boat.canPickUp)
            {
                Menu.MenuAdd("Retrieve " + boat.GetName(), "", RetrieveBoat, true);
            }
        }


        if (draftCreatures != null && draftCreatures.Count > 0)
        {
            Menu.MenuAdd("Gather Draft Animals", "Gather up the draft animals in this location to follow you.",
                GatherDraftCreatures);
        }
    }

    private void MenuOptionLeave(object payload = null)
    {
        // From a top-level hex, Leave returns to the hex map; from a child place, it travels back
        // to the parent.
        if (ParentLocation == null)
        {
            HUDController.Instance.ChangeSceneSetup(SceneSetup.HexMap);
        }
        else
        {
            Game.Instance.TravelToParentLocation();
        }
    }

    private void ClaimLand(object payload)
    {
        // Only a HexLandClaim payload is consumed: it leaves the inventory, ownership is set and
        // the claim is stored.
        if (payload is HexLandClaim claim)
        {
            Game.Instance.player.inventory.Remove(claim);
            SetPlayerOwnership(true);
            currentClaim = claim;
        }

        ShowStartMenu();
    }

    /// <summary>
    /// Returns the first land claim whose town of origin is within claiming distance of this hex,
    /// or null.
    /// </summary>
    private HexLandClaim GetLandClaim()
    {
        var claims = Game.Instance.player.inventory.GetItemsWithTag(ItemTag.LandClaim);
        if (claims.Count > 0)
        {
            foreach (var claim in claims)
            {
                var claimLand = claim as HexLandClaim;
                // The cast assumes every LandClaim-tagged item is a HexLandClaim.
                if (HexMapUtility.GetHexesInRange(claimLand.townOfOrigin.Position, Constants.MaxDistanceFromTownPlayerCanClaim)
                        .Contains(Position))
                {
                    return claimLand;
                }
            }
        }

        return null;
    }

    private void ValidBuildingsMenu(object payload)
    {
        Menu.SetSubMenu(ValidBuildingsMenu);
        foreach (var b in Game.Instance.GetValidBuildings(this, new List<BuildingCategory> { BuildingCategory.Raw }))
        {
            Menu.SubMenuAdd(b.name, "Gold Cost: " + Tag.Gold(b.buildingCost), PlayerBuildBuilding,
                CanPlayerBuildBuilding(b), b);
        }
    }

    private void PlayerBuildBuilding(object payload)
    {
        if (payload is Building building)
        {
            // Gold is re-checked at selection time, since the menu entry's active flag was
            // computed when the menu was built.
            if (CanPlayerBuildBuilding(building))
            {
                building.ParentLocation = this;
                building.canVisit = true;
                // The building belongs to the claim's town of origin, which relies on the hex
                // having been claimed.
                building.town = currentClaim.townOfOrigin;
                building.SetPlayerOwnership(true);
                Game.Instance.player.inventory.AddGold(-building.buildingCost);
                building.OnBuilt();
                this.Add(Facts.buildings, building);
            }
        }

        ShowStartMenu();
    }

    public void SetPlayerOwnership(bool ownership)
    {
        var player = Game.Instance.player;
        if (ownership)
        {
            // Ownership is added without duplicates and removed outright.
            if (!player.ownedBuildingsAndLand.Contains(this))
            {
                player.ownedBuildingsAndLand.Add(this);
            }
        }
        else
        {
            player.ownedBuildingsAndLand.Remove(this);
        }
    }

    private bool CanPlayerBuildBuilding(Building building)
    {
        // Affordable when gold is at least the cost, so exactly enough passes.
        if (Game.Instance.player.inventory.Gold >= building.buildingCost)
        {
            return true;
        }

        return false;
    }

    private void BuildingMenu(object payload)
    {
        Menu.SetSubMenu(BuildingMenu);

        foreach (var b in Buildings)
        {
            if (b.canVisit)
            {
                Menu.SubMenuAdd("Enter " + b.name, "", VisitBuilding, false, b);
            }
        }
    }

    private void VisitBuilding(object payload)
    {
        Game.Instance.TravelTo((Building)payload, false);
    }

    private void VisitLair(object payload = null)
    {
        var lair = (Lair)payload;
        Game.Instance.TravelTo(lair);
        // The dungeon's visit logic runs right after travelling to the lair.
        lair.dungeon.OnPlayerVisitInternal(utility.random);
    }

    private void VisitLocation(object payload = null)
    {
        Game.Instance.TravelTo((Location)payload);
    }

    private void SearchTrack(object payload = null)
    {
        var tracks = (Tracks)payload;
        // When the tracks start on the lair's own hex, the lair and its dungeon are revealed with
        // no skill check.
        if (IsSameHex(tracks.lair))
        {
            tracks.lair.Discover();
            tracks.lair.dungeon.Discover();
            Game.Instance.Notice("The tracks lead to the lair.", "ItemFound");
            Menu.Refresh();
        }
        else
        {
            // Otherwise a Survival check against the tracks' DC runs, and its roll is passed on.
            EventCardManager.CardSkillCheck(Stat.Survival, tracks.GetSearchDC(), roll => SearchTrackComplete(roll, tracks));
        }
    }

    private void SearchTrackComplete(int roll, Tracks tracks)
    {
        var modifier = 0;
        Player player = Game.Instance.player;

        // At night the darkness penalty applies, softened by light: only torch light reduces it by
        // 1, while any other light source reduces it by 2.
        if (!Game.Instance.Now.IsSunUp())
        {
            var darkMod = StatsModifier.CoverOfDarkness;
            var lightBuffs = player.GetUpdateAllActiveBuffs().Where(b => b.buffType == BuffType.Light).ToList();
            var torchBuffs = lightBuffs.Where(b => b.source is Torch).ToList();
            var lightMod = 0;
            if (lightBuffs.Count > 0)
            {
                lightMod = lightBuffs.Count == torchBuffs.Count ? 1 : 2;
            }

            // modifier becomes lightMod minus darkMod, so stronger light means a smaller penalty.
            modifier -= darkMod - lightMod;
        }

        // Lore in the lair race's lore stat adds its whole-number value to the check.
        if (tracks.lair.race.loreType != null)
        {
            float stat = player.GetTotalStatValue(tracks.lair.race.loreType.Value);
            int statMod = (int)stat;
            modifier += statMod;
        }

        SkillTestResult testResult = player.SkillCheck(Stat.Survival, tracks.GetSearchDC(), modifier, roll);

        string title = "Success!";
        if (testResult.Fail)
        {
            title = "Fail";
        }

        string subTitle = Stat.Survival.ToString();

        // The skill card shows the result, and closing it calls SearchTrackFinal with the test
        // result as payload.
        EventCardData eventData = new(title, subTitle, "", EventCardAction.None, skillCheckResult: true, resultRight: testResult.resultString,
            totalRight: testResult.total.ToString(), resultLeft: testResult.resultLabels,
            difficulty: testResult.DisplayDifficulty)
        {
            onClose = (payload) => SearchTrackFinal(payload, tracks),
            payload = testResult
        };

        EventCardManager.QueueEventCard(eventData);
    }

    private void SearchTrackFinal(object payload, Tracks tracks)
    {
        SkillTestResult testResult = (SkillTestResult)payload;
        // Tracks count as searched after any attempt; only success marks the lair's tracks as
        // identified.
        tracks.searched = true;
        Game.Instance.player.mostRecentTracksSearched = tracks;
        Game.Instance.player.brain.Remember(MemoryType.SearchedTracks, Game.Instance.player, "", null, tracks,
            testResult.Success ? 1 : -1);

        if (testResult.Success)
        {
            tracks.lair.tracksHaveBeenIdentified = true;
            Game.Instance.Notice(tracks.GetSearchNotification(), "ItemFound");
        }
        else
        {
            Game.Instance.Notice("You fail to make any sense of the tracks.");
        }

        Menu.Refresh();
    }

    private void FishMenu(object payload = null)
    {
        Menu.SetSubMenu(FishMenu);
        // Fisheries are listed by required exploration, easiest first; unexplored ones are hidden
        // and each entry's active flag comes from the Fishing skill requirement.
        foreach (var kvp in resources.OfType<Fishery>().OrderBy(x => x.creates.knownSkillRequired))
        {
            if (kvp.creates.knownSkillRequired <= ExploredAmount)
            {
                var fish = kvp.creates as Fish;
                Menu.SubMenuAdd(kvp.creates.GetName(), fish.GetAcquireDescription(), Fish,
                    Game.Instance.player.EvenPossible(Stat.Fishing, kvp.creates.skillRequired), kvp);
            }
        }
    }

    private void Fish(object payload = null)
    {
        Game.Instance.RunEncounter(new EncounterFishing(payload as Fishery));
    }

    private void Hunt(object payload = null)
    {
        Game.Instance.RunEncounter(new EncounterHunting());
    }

    public void CompleteForage(int roll)
    {
    }


    private void RetrieveBoat(object payload = null)
    {
        // The boat leaves the hex only if the inventory accepted it; otherwise the player is told
        // there isn't room.
        if (Game.Instance.player.inventory.Add(boat))
        {
            boat.UpdateLocation(null);
            Menu.Refresh();
        }
        else
        {
            Game.Instance.Notice("You do not have enough room in your inventory.");
        }
    }

    private void GatherDraftCreatures(object payload = null)
    {
        // The message counts the creatures before they are moved to the player.
        var content = $"You gather {draftCreatures.Count} more {utility.Pluralize("creature", draftCreatures.Count)} to follow you.";
        Game.Instance.Notice(content);
        foreach (var c in draftCreatures)
        {
            Game.Instance.player.AddCreature(c);
        }

        // Clearing the list prevents gathering the same animals twice.
        draftCreatures.Clear();

        Menu.Refresh();
    }

    /// <summary>
    /// Walled towns offer the gate by day or waiting by night, a bribe when a gate guard is on
    /// duty, sneaking in, and turning yourself in when wanted; open towns just allow entry.
    /// </summary>
    private void CreateOutsideTownMenu(object payload = null)
    {
        if (town.walled)
        {
            if (Game.Instance.Now.IsSunUp())
            {
                Menu.MenuAdd("Enter Town Gate", TownTooltip(), EnterTown, _active: true);
            }
            else
            {
                Menu.MenuAdd("Wait Until Open", "The Town Gate is closed.  It reopens at dawn.\nYou can wait until dawn to enter normally into the town.", WaitUntilDawn, _active: true);
            }

            if (town.guardOnGateDuty != null)
            {
                Menu.MenuAdd("Bribe Guard", BribeTooltip(), BribeGuard, _active: true);
            }

            string fullSneakTooltip = "Attempt to enter the town by other means.";
            Menu.MenuAdd("Sneak In", fullSneakTooltip, SneakMenu, _active: true);

            // Turning yourself in requires a wanted level above 10 and a guard at the gate.
            if (town.wanted > 10 && town.guardOnGateDuty != null)
            {
                Menu.MenuAdd("Turn Yourself In",
                    "You are wanted in this town.  If you turn yourself in you can either pay the fine or serve your sentence in jail.",
                    TurnIn, _active: true);
            }
        }
        else
        {
            Menu.MenuAdd("Enter Town", TownTooltip(), EnterTown, _active: true);
        }

        Menu.AddOptionTower();

        if (draftCreatures != null && draftCreatures.Count > 0)
        {
            Menu.MenuAdd("Gather Draft Animals", "Gather up the draft animals in this location to follow you.",
                GatherDraftCreatures);
        }
    }

    /// <summary>
    /// Tooltip shows renown, guard encounter chance (the wanted value as a percent) and, for walled
    /// towns, the gate toll.
    /// </summary>
    private string TownTooltip()
    {
        string newGateTip = Tag.Title(town.name);
        newGateTip += $"\nRenown: {town.ReputationAsText(town.reputation)} ({town.reputation})";
        newGateTip += $"\nGuard Encounter chance: {Tag.Highlight(town.wanted + "%")}";
        newGateTip += "\nEntering a town allows you access to any baggage animals and inventory.";
        if (town.walled)
        {
            newGateTip += "\nGate Toll: " + Tag.Gold(town.GateToll());
        }

        return newGateTip;
    }

    private string BribeTooltip()
    {
        //This lowers the difficulty every time you bribe.  This will make bribes cheeper as you go on and also give you a bonus towards persuation.
        var bribe = town.guardOnGateDuty.brain.RetrieveWhoTo(MemoryType.Bribed, Game.Instance.player);
        if (bribe != null)
        {
            // A remembered bribe sets the discount to half the difficulty, negated: -10 at
            // difficulty 20; it feeds the tooltip text below.
            bribePreviousModifier = -bribeDifficulty / 2;
        }

        string newBribeTip = Tag.Title(town.name);
        newBribeTip += $"\nOfficer {Tag.Highlight(town.guardOnGateDuty.FullName)} is responsible for the gate today.";
        newBribeTip += "\nA bribe can allow you past the gate with all your baggage without being caught.";
        newBribeTip +=
            $"\n<style=skill>{Stat.Persuasion} Skill: {bribeDifficulty}</style>";
        newBribeTip += $"\n<style=success>Success:</style> Enter the town regardless of wanted status.";
        newBribeTip += $"\n<style=fail>Failure:</style>Bribing a guard is a criminal offense.";
        if (bribePreviousModifier != 0)
        {
            newBribeTip +=
                $"\n\t{Tag.GoodBadNumber(bribePreviousModifier)} modifier for previously accepting a bribe.";
        }

        newBribeTip += "\nBribe: " + Tag.Gold(town.Bribe());
        return newBribeTip;
    }

    private void EnterTown(object payload = null)
    {
        // Empty towns skip the toll and the guard roll.
        if (town.currentPopulation > 0)
        {
            if (town.walled)
            {
                Game.Instance.SpendPockets(town.GateToll(),
                    new SpendDetails { reason = SpendReason.TownGateToll, item = new SpendItemTownCharges { town = town } });
            }

            // wanted is used as a percent chance: at 30, rolls of 30 or less with guards on duty
            // lead to a guard encounter instead of entry.
            if (utility.d100() <= town.wanted && town.GetGuardsOnDuty().Count > 0)
            {
                Game.Instance.RunEncounter(new EncounterGuards(town, false));
                return;
            }
        }

        Game.Instance.TravelTo(town);
        // The game autosaves after each successful town entry.
        Game.Instance.Autosave();
    }

    private void WaitUntilDawn(object payload = null)
    {
        // Passes whole hours while the hour is after 17 or before 9, so it stops at the first hour
        // from 9 to 17; at hour 20 it runs until 9.
        while (Game.Instance.Now.Hour > 17 || Game.Instance.Now.Hour < 9)
        {
            Game.Instance.PassHours(1);
        }
    }

    private void TurnIn(object payload = null)
    {
        Game.Instance.RunEncounter(new EncounterGuards(town, true));
    }

    /// <summary>
    /// Sneaking offers two routes, the front gate by Stealth and the wall by Climb.
    /// </summary>
    private void SneakMenu(object payload = null)
    {
        Menu.SetSubMenu(SneakMenu);
        Menu.SubMenuAdd("Front Gate", town.SneakTooltip(true), SneakIn, _active: true);
        Menu.SubMenuAdd("Climb Over Wall", town.ClimbTooltip(true), ClimbIn, _active: true);
    }

    private void SneakIn(object payload = null)
    {
        EventCardManager.CardSkillCheck(Stat.Stealth, town.SneakDifficulty, roll => CompleteSneakIn(roll));
    }

    private void CompleteSneakIn(int roll)
    {
        // No modifier is added, and the roll from the card check is passed through.
        SkillTestResult testResult = Game.Instance.player.SkillCheck(Stat.Stealth, town.SneakDifficulty, 0, roll);

        string title = "Success!";
        if (testResult.Fail)
        {
            title = "Fail";
        }

        EventCardData eventData = new(title, "stealth", "",
            EventCardAction.None, skillCheckResult: true, resultRight: testResult.resultString, totalRight: testResult.total.ToString(),
            resultLeft: testResult.resultLabels, difficulty: testResult.DisplayDifficulty)
        {
            onClose = SneakInFinal,
            payload = testResult
        };

        EventCardManager.QueueEventCard(eventData);
    }

    private void SneakInFinal(object payload = null)
    {
        // Failure counts as theft in the town, refreshes the stats panel and starts a guard
        // encounter.
        SkillTestResult testResult = (SkillTestResult)payload;
        if (testResult.Success)
        {
            Game.Instance.TravelTo(town);
        }
        else
        {
            town.CommitCrime(Crime.Theft);
            DisplayLocationStats();
            Game.Instance.RunEncounter(new EncounterGuards(town, false));
        }
    }

    private void BribeGuard(object payload = null)
    {
        // Difficulty is reset to 20 before the check, so the tooltip and the check use the same
        // target.
        bribeDifficulty = 20;
        EventCardManager.CardSkillCheck(Stat.Persuasion, bribeDifficulty, roll => CompleteBribe(roll));
    }

    private void CompleteBribe(int roll)
    {
        SkillTestResult testResult = Game.Instance.player.SkillCheck(Stat.Persuasion, bribeDifficulty, 0, roll);

        string title = "Success!";
        if (testResult.Fail)
        {
            title = "Fail";
        }

        EventCardData eventData = new(title, "persuasion", "",
            EventCardAction.None, skillCheckResult: true, resultRight: testResult.resultString, totalRight: testResult.total.ToString(),
            resultLeft: testResult.resultLabels, difficulty: testResult.DisplayDifficulty)
        {
            onClose = BribeFinal,
            payload = testResult
        };

        EventCardManager.QueueEventCard(eventData);
    }

    private void BribeFinal(object payload = null)
    {
        SkillTestResult testResult = (SkillTestResult)payload;
        if (testResult.Success)
        {
            // On success the guard remembers the bribe (BribeTooltip reads this), the player pays,
            // and the guard receives the same amount.
            town.guardOnGateDuty.brain.Remember(MemoryType.Bribed, Game.Instance.player,
                "Took a bribe of " + town.Bribe(), null, null,
                town.Bribe());
            Game.Instance.SpendPockets(town.Bribe(),
                new SpendDetails { reason = SpendReason.Bribe, item = new SpendItemTownCharges { town = town } });
            town.guardOnGateDuty.inventory.AddGold(town.Bribe());
            Game.Instance.TravelTo(town);
        }
        else
        {
            town.CommitCrime(Crime.Theft);
            DisplayLocationStats();
            Game.Instance.RunEncounter(new EncounterGuards(town, false));
        }
    }

    private void ClimbIn(object payload = null)
    {
        EventCardManager.CardSkillCheck(Stat.Climb, town.ClimbWallDifficulty, roll => CompleteClimb(roll));
    }

    private void CompleteClimb(int roll)
    {
        int modifier = 0;
        if (!Game.Instance.Now.IsSunUp())
        {
            // The climb gets +4 at night.
            modifier = 4;
        }

        SkillTestResult testResult = Game.Instance.player.SkillCheck(Stat.Climb, town.ClimbWallDifficulty, modifier, roll);

        string title = "Success!";
        if (testResult.Fail)
        {
            title = "Fail";
        }

        EventCardData eventData = new(title, "climb", "",
            EventCardAction.None, skillCheckResult: true, resultRight: testResult.resultString, totalRight: testResult.total.ToString(),
            resultLeft: testResult.resultLabels, difficulty: testResult.DisplayDifficulty)
        {
            onClose = ClimbFinal,
            payload = testResult
        };

        EventCardManager.QueueEventCard(eventData);
    }


    private void ClimbFinal(object payload = null)
    {
        SkillTestResult testResult = (SkillTestResult)payload;
        // Same failure path as sneaking and bribing: theft, stats refresh, guards.
        if (testResult.Fail)
        {
            town.CommitCrime(Crime.Theft);
            DisplayLocationStats();
            Game.Instance.RunEncounter(new EncounterGuards(town, false));
        }
        else
        {
            Game.Instance.TravelTo(town);
        }
    }

    private void CreateRuinsMenu(object payload = null)
    {
        // Search is active only when ruin.CanSearch allows it, and building a town only when
        // ruin.CanBuild does.
        var ruin = GetRuinsAtLocation();
        Menu.MenuAdd("Search Ruins", ruin.GetSearchMenuTooltip(), SearchRuins, ruin.CanSearch());
        Menu.MenuAdd("Build Town", ruin.GetBuildMenuTooltip(), BuildTown, ruin.CanBuild());

        if (draftCreatures != null && draftCreatures.Count > 0)
        {
            Menu.MenuAdd("Gather Draft Animals", "Gather up the draft animals in this location to follow you.",
                GatherDraftCreatures);
        }
    }


    private void SearchRuins(object paylod = null)
    {
        var ruin = GetRuinsAtLocation();
        var results = ruin.SearchRuins();
        if (!results.criticalFail)
        {
            // Loot is kept unless the search critically failed, and negative gold is clamped to 0.
            Game.Instance.player.inventory.AddGold(Math.Max(results.gold, 0));
            Game.Instance.player.inventory.Add(results.items);
        }

        // Search time passes whether or not the search succeeded, before the summary is shown.
        Game.Instance.PassHours(Constants.townRuinsLootTime);
        Messenger<RuinsLootData>.Broadcast(Events.ShowTownLootSummary, results);
    }

    private void BuildTown(object payload = null)
    {
        GetRuinsAtLocation().ShowNewTownUI();
    }

    public virtual void BaseSetupScreen()
    {
    }

    private void ApplyTemperatureVariance()
    {
        if (Environment != null)
        {
            // Overwrites a single "variance" entry each day, so variance is redrawn rather than
            // accumulated; it needs an environment.
            facadeStaticTemperatureModifiers["variance"] = new LocationStaticModifier(
                utility.RandomBinomial() * Environment.temperatureVariance);
        }
    }

    private void UpdateLocalWind(WorldDateDifference time)
    {
        // Wind without remaining duration isn't touched; once the countdown crosses zero, the wind
        // stops.
        if (windDuration <= 0)
        {
            return;
        }

        windDuration -= time.InPartialHours;
        if (windDuration <= 0)
        {
            localWind = Vector2.zero;
        }
    }


    // ---------- [ SAVE DATA ] ----------
    public virtual ulong CreateDataRow()
    {
        // A location already written in this save returns its existing row id, so parent and child
        // references don't write it twice.
        if (GameSaveSystem.visitedObjects.ContainsKey(this))
        {
            return GameSaveSystem.visitedObjects[this];
        }

        var row = new DataRow();
        // The row is passed to SaveRow before SetBaseLocationRow follows references, which call
        // CreateDataRow on parents, children and dates in turn.
        GameSaveSystem.SaveRow(row, this);
        row.SetBaseLocationRow(this);
        return row.id;
    }

    // ---------- [ LOAD DATA ] ----------
    public virtual void FillReference(BaseDataRow row)
    {
        // Runs after rows are extracted, turning saved ids back into objects for every list and
        // single reference.
        var dataRow = (DataRow)row;
        GameSaveSystemExtensions.ToReferencedObject(childLocations, dataRow.childLocationsIDs);
        GameSaveSystemExtensions.ToReferencedObject(peopleHere, dataRow.peopleHereIDs);
        GameSaveSystemExtensions.ToReferencedObject(patrolsHere, dataRow.patrolsHereIDs);
        GameSaveSystemExtensions.ToReferencedObject(visualFeatureData, dataRow.visualFeatureDataIDs);
        GameSaveSystemExtensions.ToReferencedObject(mapEffects, dataRow.mapEffectsIDs);
        GameSaveSystemExtensions.ToReferencedObject(resources, dataRow.resourcesIDs);
        GameSaveSystemExtensions.ToReferencedObject(questItems, dataRow.questItemsIDs);
        GameSaveSystemExtensions.ToReferencedObject(cacheRegions, dataRow.cacheRegionsIDs);
        GameSaveSystemExtensions.ToReferencedObject(newcomers, dataRow.newcomersIDs);
        GameSaveSystemExtensions.ToReferencedObject(locationDecorations, dataRow.locationDecorationsIDs);


        // The parent is assigned directly, as SetBaseLocation doesn't touch childLocations, which
        // is restored from its own id list above.
        parentLocation = GameSaveSystem.GetById(dataRow.parentLocationID) as Location;
        currentSkirmish = GameSaveSystem.GetById(dataRow.currentSkirmishID) as Skirmish;
        // A missing sprite data row falls back to a fresh LocationSpriteData.
        spriteData = GameSaveSystem.GetById(dataRow.spriteDataID) as LocationSpriteData ?? new LocationSpriteData();
        currentClaim = GameSaveSystem.GetById(dataRow.currentClaim) as HexLandClaim;
        boat = GameSaveSystem.GetById(dataRow.boat) as Boat;
        flow = GameSaveSystem.GetById(dataRow.flow) as FluidFlow;
        lastVisit = GameSaveSystem.GetById(dataRow.lastVisitID) as WorldDate;
        inventoryDestructionDate = GameSaveSystem.GetById(dataRow.inventoryDestructionDateID) as WorldDate;
        lastRefreshed = GameSaveSystem.GetById(dataRow.lastRefreshedID) as WorldDate;
    }


// ---------- [ DATA ROW ] ----------


    public class DataRow : BaseDataRow
    {
        /// <summary>
        /// Saved form of a Location: object references are kept as row ids, and enums as ints.
        /// </summary>
        public List<ulong> childLocationsIDs = new();
        public List<ulong> peopleHereIDs = new();
        public List<ulong> patrolsHereIDs = new();
        public List<ulong> visualFeatureDataIDs = new();
        public List<ulong> mapEffectsIDs = new();
        public List<ulong> resourcesIDs = new();
        public List<ulong> questItemsIDs = new();
        public List<ulong> cacheRegionsIDs = new();
        public List<ulong> locationDecorationsIDs = new();
        [Obsolete] public List<ulong> moveableMapIconsIDs = new();
        /// <summary>
        /// Left null when the location has no draft creatures; otherwise it holds their creatureId
        /// values.
        /// </summary>
        public List<int> creatureIds;
        public List<ulong> newcomersIDs = new();
        public ulong parentLocationID;
        public ulong currentSkirmishID;
        public ulong spriteDataID;
        public ulong currentClaim;
        public ulong boat;
        public ulong flow;
        public ulong lastVisitID;
        public ulong inventoryDestructionDateID;
        public ulong lastRefreshedID;
        /// <summary>
        /// Carries the location's runtime id across saves; SetBaseLocation writes it back into id.
        /// </summary>
        public ulong instanceID;
        [DefaultValue("Grasslands")] public string name = "Grasslands";
        public int x;
        public int y;
        public int modifiedHeight;
        public float elevation;
        [DefaultValue(2f)] public float travelCost = 2f;
        [DefaultValue(10)] public float pathingWeight = 10f;
        public bool isDestroyed;
        public bool isTown;
        public bool hasMageTower;
        [DefaultValue(true)] public bool isOutside = true;
        public bool isRaining;
        public bool visibleToPlayer;
        public bool known;
        public bool canVisit;
        public bool visited;
        public bool showQuestMark;
        [DefaultValue("")] public string playerNote = "";
        [DefaultValue("")] public string noteImage = "";
        [DefaultValue("000000")] public string road = "000000";
        [DefaultValue("000000")] public string coastLine = "000000";
        [DefaultValue("000000")] public string chasmEdges = "000000";
        [DefaultValue(-1)] public int tileType = -1;
        [DefaultValue(-1)] public int roadType = -1;
        [DefaultValue(-1)] public int coastType = -1;
        [DefaultValue(-1)] public int chasmType = -1;
        [DefaultValue(-1)] public int flowType = -1;
        [DefaultValue(0.1f)] public float animationTravelTime = 0.1f;
        public string baseBackground;
        public bool hasGeneratedResources;
        [DefaultValue(50d)] public float resourcesChance =50f;
        public bool canHaveDecorations;
        public bool hasForest;
        [DefaultValue(25f)] public float scenicChance =25f;
        [DefaultValue(5f)] public float abundantChance =5f;
        public int forestDensity;
        public int danger;
        public int _exploredAmount;
        /// <summary>
        /// Enums are stored as their int values and cast back in SetBaseLocation.
        /// </summary>
        public int locationTypeEnum;
        [DefaultValue(5)] public int baseEnvironmentEnum =5;
        [DefaultValue(1)] public int locationShapeEnum =1;
        [DefaultValue(100f)] public float moisture =100f;
        public float temperature;
        public float localWindX;
        public float localWindY;
        public float windDuration;
        public bool isNamedBodyOfWater;
        public Dictionary<HexDirection, BaseEnvironments> environmentTransitions = new();
        public Dictionary<HexDirection, int> cachedTransitionTile = new();
        public Dictionary<BaseEnvironments, int> baseEnvironmentTileID = new();
        public Dictionary<EnvironmentFeatures, FeatureComparisonData> featureTileComparisons = new();
        public List<EnvironmentFeatures> features = new();
        public Dictionary<string, LocationRollingModifier> rollingMoistureModifiers = new();
        public Dictionary<string, LocationStaticModifier> staticMoistureModifiers = new();
        public Dictionary<string, LocationRollingModifier> rollingTemperatureModifiers = new();
        public Dictionary<string, LocationStaticModifier> staticTemperatureModifiers = new();

        public DataRow()
        {
            // Each row draws its own save id, and rowType records this class's type name.
            id = GameSaveSystem.GetNextId();
            rowType = typeof(Location.DataRow).ToString();
        }

        public override ISaveable Extract()
        {
            // The parameterless constructor runs while loading, so Init is skipped and the fields
            // come from this row.
            var obj = new Location();
            SetBaseLocation(obj);
            return obj;
        }

        public virtual void SetBaseLocationRow(Location location)
        {
            // Each list becomes row ids; missing single references store 0.
            GameSaveSystemExtensions.ToID(childLocationsIDs, location.childLocations);
            GameSaveSystemExtensions.ToID(peopleHereIDs, location.peopleHere);
            GameSaveSystemExtensions.ToID(patrolsHereIDs, location.patrolsHere);
            GameSaveSystemExtensions.ToID(visualFeatureDataIDs, location.visualFeatureData);
            GameSaveSystemExtensions.ToID(mapEffectsIDs, location.mapEffects);
            GameSaveSystemExtensions.ToID(resourcesIDs, location.resources);
            GameSaveSystemExtensions.ToID(questItemsIDs, location.questItems);
            GameSaveSystemExtensions.ToID(cacheRegionsIDs, location.cacheRegions);
            GameSaveSystemExtensions.ToID(newcomersIDs, location.newcomers);
            GameSaveSystemExtensions.ToID(locationDecorationsIDs, location.locationDecorations);
            parentLocationID = location.parentLocation?.CreateDataRow() ?? 0;
            currentSkirmishID = location.currentSkirmish?.CreateDataRow() ?? 0;
            spriteDataID = location.spriteData?.CreateDataRow() ?? 0;
            currentClaim = location.currentClaim?.CreateDataRow() ?? 0;
            boat = location.boat?.CreateDataRow() ?? 0;
            flow = location.flow?.CreateDataRow() ?? 0;
            lastVisitID = location.lastVisit?.CreateDataRow() ?? 0;
            inventoryDestructionDateID = location.inventoryDestructionDate?.CreateDataRow() ?? 0;
            lastRefreshedID = location.lastRefreshed?.CreateDataRow() ?? 0;
            instanceID = location.id;
            name = location.name;
            x = location.x;
            y = location.y;
            modifiedHeight = location.modifiedHeight;
            elevation = location.elevation;
            travelCost = location.travelCost;
            pathingWeight = location.pathingWeight;
            hasGeneratedResources = location.hasGeneratedResources;
            isDestroyed = location.isDestroyed;
            isTown = location.isTown;
            hasMageTower = location.hasMageTower;
            isOutside = location.isOutside;
            isRaining = location.isRaining;
            visibleToPlayer = location.visibleToPlayer;
            known = location.known;
            canVisit = location.canVisit;
            visited = location.visited;
            showQuestMark = location.showQuestMark;
            playerNote = location.playerNote;
            noteImage = location.noteImage;
            road = location.road;
            coastLine = location.coastLine;
            chasmEdges = location.chasmEdges;
            tileType = location.tileType;
            roadType = location.roadType;
            coastType = location.coastType;
            chasmType = location.chasmType;
            flowType = location.flowType;
            animationTravelTime = location.animationTravelTime;
            baseBackground = location.baseBackground;
            resourcesChance = location.resourcesChance;
            canHaveDecorations = location.canHaveDecorations;
            hasForest = location.hasForest;
            scenicChance = location.scenicChance;
            abundantChance = location.abundantChance;
            forestDensity = location.forestDensity;
            danger = location.danger;
            _exploredAmount = location._exploredAmount;
            locationTypeEnum = (int)location.type;
            baseEnvironmentEnum = (int)location.baseEnvironment;
            locationShapeEnum = (int)location.locationShape;
            moisture = location.moisture;
            temperature = location.temperature;
            localWindX = location.localWind.x;
            localWindY = location.localWind.y;
            windDuration = location.windDuration;
            isNamedBodyOfWater = location.isNamedBodyOfWater;
            // Dictionaries and the features list are assigned, not copied, so the row and the
            // location share the same instances.
            environmentTransitions = location.environmentTransitions;
            cachedTransitionTile = location.cachedTransitionTile;
            baseEnvironmentTileID = location.baseEnvironmentTileID;
            featureTileComparisons = location.featureTileComparisons;
            features = location.features;
            rollingMoistureModifiers = location.rollingMoistureModifiers;
            staticMoistureModifiers = location.staticMoistureModifiers;
            rollingTemperatureModifiers = location.rollingTemperatureModifiers;
            staticTemperatureModifiers = location.staticTemperatureModifiers;

            // Returns before creatureIds is created when there are no draft creatures.
            if (location.draftCreatures.IsEmpty())
            {
                return;
            }

            creatureIds = new List<int>();
            foreach (var c in location.draftCreatures)
            {
                creatureIds.Add(c.creatureId);
            }
        }

        public virtual void SetBaseLocation(Location location)
        {
            // Copies every saved value back; object references are resolved later in
            // FillReference.
            location.id = instanceID;
            location.name = name;
            location.x = x;
            location.y = y;
            location.modifiedHeight = modifiedHeight;
            location.elevation = elevation;
            location.travelCost = travelCost;
            location.pathingWeight = pathingWeight;
            location.hasGeneratedResources = hasGeneratedResources;
            location.isDestroyed = isDestroyed;
            location.isTown = isTown;
            location.hasMageTower = hasMageTower;
            location.isOutside = isOutside;
            location.isRaining = isRaining;
            location.visibleToPlayer = visibleToPlayer;
            location.known = known;
            location.canVisit = canVisit;
            location.visited = visited;
            location.showQuestMark = showQuestMark;
            location.playerNote = playerNote;
            location.noteImage = noteImage;
            location.road = road;
            location.coastLine = coastLine;
            location.chasmEdges = chasmEdges;
            location.tileType = tileType;
            location.roadType = roadType;
            location.coastType = coastType;
            location.chasmType = chasmType;
            location.flowType = flowType;
            location.animationTravelTime = animationTravelTime;
            location.baseBackground = baseBackground;
            location.resourcesChance = resourcesChance;
            location.canHaveDecorations = canHaveDecorations;
            location.hasForest = hasForest;
            location.scenicChance = scenicChance;
            location.abundantChance = abundantChance;
            location.forestDensity = forestDensity;
            location.danger = danger;
            location._exploredAmount = _exploredAmount;
            location.type = (LocationType)locationTypeEnum;
            location.baseEnvironment = (BaseEnvironments)baseEnvironmentEnum;
            location.locationShape = (EnvironmentFeatures)locationShapeEnum;
            location.moisture = moisture;
            location.temperature = temperature;
            location.localWind = new Vector2(localWindX, localWindY);
            location.windDuration = windDuration;
            location.isNamedBodyOfWater = isNamedBodyOfWater;
            location.environmentTransitions = environmentTransitions;
            location.cachedTransitionTile = cachedTransitionTile;
            location.baseEnvironmentTileID = baseEnvironmentTileID;
            location.featureTileComparisons = featureTileComparisons;
            location.features = features;
            location.rollingMoistureModifiers = rollingMoistureModifiers;
            location.staticMoistureModifiers = staticMoistureModifiers;
            location.rollingTemperatureModifiers = rollingTemperatureModifiers;
            location.staticTemperatureModifiers = staticTemperatureModifiers;

            if (creatureIds.IsEmpty())
            {
                return;
            }

            // Draft creatures are rebuilt by looking each creatureId up in the creature registry.
            foreach (var id in creatureIds)
            {
                var creature = Archmage.Creatures.Creatures.GetCreatureById(id);
                location.draftCreatures.Add(creature);
            }
        }
    }

    /// <summary>
    /// Spend record for town charges such as tolls and bribes, identified in tracking by the town's
    /// name and position.
    /// </summary>
    private class SpendItemTownCharges : SpendDetails.ISpendItem
    {
        public Town town;

        public string ToTrackingFriendlyString()
        {
            return town.NameAndPosition;
        }
    }
}
