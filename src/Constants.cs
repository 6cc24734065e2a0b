/*
 * Holds the game's tuning values as static members of one class and several nested static classes;
 * code elsewhere reads them, and almost nothing is computed here. Only LairStats.GetLairSize holds
 * logic: it walks a threshold dictionary to map a population to a lair size. Many values derive
 * from the const GeneralStatMax or from WorldDate fields, so they shift when those change. Fields
 * without readonly, including the debug switches and FeatureToggles, can be reassigned at runtime.
 * Readonly fields are fixed after type initialization, but the lists and dictionaries they hold
 * can still be modified.
 */
using System.Collections.Generic;
using UnityEngine;
using QFSW.QC;

namespace Archmage
{
    /// <summary>
    /// The QFSW.QC CommandPrefix attribute tags this class with the "Constants." prefix; the nested
    /// FeatureToggles and Animations classes carry prefixes of their own.
    /// </summary>
    [CommandPrefix("Constants.")]
    public class Constants
    {
        /// <summary>
        /// Apart from TrackAnalytics and MinFramerate, the fields in this block are plain static
        /// fields, not readonly, so they can be switched while the game runs.
        /// </summary>
        public static bool DevMode = false;
        public static readonly bool TrackAnalytics = false;
        public static readonly int MinFramerate = 24;
        public static bool ForceLocationTooltipsViewable = true;
        public static bool TryNotImplementedStuff = false;
        public static bool SeeHexMapDebugText = false;
        public static bool SeeAllMap = false;
        public static bool GivePlayerMoreHealth = false;
        public static bool generateDunGenDebugFiles = false;
        public static bool ignoreCombat = false;

        /// <summary>
        /// Has no initializer, so it starts as false, the default for bool.
        /// </summary>
        public static bool DebugMap;
        public static bool LogMessages = true;
        public static bool EnableInjuries = true;
        public static int EnemyAdvantageStartingAP = 4;
        public static bool EnableTextGenRevertToAlternate = false;
        public static bool DebugDungeonStructure = false;
        public static bool DebugShowTracksOnMap = false;

        /// <summary>
        /// These are verbatim strings, so the backslashes are literal path separators; DataLocation
        /// below uses a forward slash instead.
        /// </summary>
        public static readonly string SoundLocation = @"Assets\Sound\";
        public static readonly string GraphicLocation = @"Assets\Resources\Textures\";

        public static readonly string DataLocation = "Data/";

        public static readonly string debugMageTowerName = "DebugMageTower";
        public static readonly string starterMageTowerName = "StarterMageTower";

        public static readonly string GameName = "Archmage Rises";
        public static readonly string Version = "Early Access Rivals Combat 0.2.202 May 13 2024";

        #region Save
        public static readonly bool isBinarySerialization = true;          
        public static readonly int SaveFileVersion = 11;
        public static readonly int BreakingSaveFileVersion = 10;
        #endregion

        #region Sound
        public static readonly string SoundMonsterHitBlood = "SwingHit";
        public static readonly string SoundMonsterHitShield = "MagicShieldHit";
        public static readonly string SoundMonsterMiss = "Miss";
        public static readonly string SoundMagicShieldRaise = "MagicShieldRaise";
        #endregion

        #region Steam
        public static readonly int SteamAppId = 506480;
        #endregion

        #region Talk window
        public static readonly float timePerWord = .17f;
        public static readonly float baseFadeTime = 1f;
        #endregion

        #region Graphics
        public static readonly float CameraShakeAmount = 5;
        #endregion

        #region Max, Mins & Limits
        /// <summary>
        /// GeneralStatMax is a const that many fields below copy or divide, such as MaxXPPerCombat,
        /// starPoolCap, WellBeingMax, the threat values and the stat ranges. Changing it moves all
        /// of them together. As a const, its value is compiled into every caller.
        /// </summary>
        public const int GeneralStatMax = 100;
        #region Experience
        /// <summary>
        /// Resolves to 100 through GeneralStatMax, so it follows any change to that const.
        /// </summary>
        public static readonly int MaxXPPerCombat = GeneralStatMax;
        public static readonly int XPCostPerLevelUp = 25;
        #endregion
        public static readonly float araGainedPerAPWhileWaiting = 2;
        public const int CommonTraversalSpeed = 10;
        public static readonly int CampsiteEncounterChance = 20;
        #region Distances
        public static readonly int MaxTowns = 20;
        
        public static readonly int TownMinimumDistance = 8;
        public static readonly int TownSafeZone = 3;
        public static readonly int MaxLairRange = 4;
        public static readonly int DefaultLairRange = 4;
        public static readonly int DefaultLairRangeGain = 1;
        public static readonly int DefaultLairRangeMax = 8;
        public static readonly int SkeletonSafeZone = 20;
        public static readonly int MaxDistanceFromTownPlayerCanClaim = 2;
        public static readonly int MaxDistanceFromMageTowerToSearchForNearbyTown = 3;
        public const int DistanceConsideredNearby = 10;
        #endregion
        public static readonly int MaxExploredAmount = GeneralStatMax;
        #endregion
        #region Hex tile defenses
        public static readonly float ResourceGenCountAntiFrustrationMultiplier = 3f;
        /// <summary>
        /// Each defender table is a jagged array of five rows of four ints, one table per
        /// settlement size. The sizes in new int[5][] and new int[4] must match the initializer
        /// lists, so adding a row or column means updating those sizes too.
        /// </summary>
        public static readonly int[][] villageDefenders = new int[5][] {
            new int[4] { 0, 0, 0, 2},
            new int[4] { 0, 0, 1, 3},
            new int[4] { 0, 1, 2, 2},
            new int[4] { 0, 2, 3, 1},
            new int[4] { 0, 2, 4, 0} };

        public static readonly int[][] smallTownDefenders = new int[5][] {
            new int[4] { 0, 0, 0, 3},
            new int[4] { 0, 0, 1, 4},
            new int[4] { 0, 1, 2, 3},
            new int[4] { 1, 2, 3, 1},
            new int[4] { 1, 3, 4, 0} };

        public static readonly int[][] largeTownDefenders = new int[5][] {
            new int[4] { 0, 0, 1, 3},
            new int[4] { 0, 0, 2, 4},
            new int[4] { 0, 1, 3, 3},
            new int[4] { 1, 3, 4, 1},
            new int[4] { 2, 4, 4, 0} };

        public static readonly int[][] smallCityDefenders = new int[5][] {
            new int[4] { 0, 0, 2, 3},
            new int[4] { 0, 1, 3, 3},
            new int[4] { 0, 2, 4, 2},
            new int[4] { 2, 3, 4, 1},
            new int[4] { 3, 4, 5, 0} };

        public static readonly int[][] largeCityDefenders = new int[5][] {
            new int[4] { 0, 1, 2, 3},
            new int[4] { 0, 2, 4, 2},
            new int[4] { 1, 2, 4, 2},
            new int[4] { 3, 4, 4, 1},
            new int[4] { 4, 5, 4, 0} };
        #endregion

        #region Map
        /// <summary>
        /// Five consecutive distance bands, 1 through 5, running from closest to farthest from a
        /// lair.
        /// </summary>
        public static readonly int CloseToLair = 1;
        public static readonly int NearLair = 2;
        public static readonly int AwayFromLair = 3;
        public static readonly int FarAwayFromLair = 4;
        public static readonly int VeryFarAwayFromLair = 5;

        /// <summary>
        /// The population bands are built with the lower bound first, rising from village to large
        /// city; the large city band stops at 100000.
        /// </summary>
        public static readonly Range PopulationVillage = new Range(0f, 499f);
        public static readonly Range PopulationSmallTown = new Range(500f, 1999f);
        public static readonly Range PopulationLargeTown = new Range(2000f, 4999f);
        public static readonly Range PopulationSmallCity = new Range(5000f, 9999f);
        public static readonly Range PopulationLargeCity = new Range(10000f, 100000f);

        public static readonly int StartingTowns = 10;

        public static readonly int renderMapHexesRange = 25;
        #endregion
        #region Town
        //Ruins
        public static readonly int villageRuinsWood = 50;
        public static readonly int villageRuinsStone = 0;
        public static readonly int villageLootOpportunities = 1;

        public static readonly int smallTownRuinsWood = 50;
        public static readonly int smallTownRuinsStone = 50;
        public static readonly int smallTownLootOpportunities = 3;

        /// <summary>
        /// These take GeneralStatMax (100). That keeps large town ruins between small town (50) and
        /// small city (200 wood, 300 stone) only while the const stays in that span.
        /// </summary>
        public static readonly int largeTownRuinsWood = GeneralStatMax;
        public static readonly int largeTownRuinsStone = GeneralStatMax;
        public static readonly int largeTownLootOpportunities = 5;

        public static readonly int smallCityRuinsWood = 200;
        public static readonly int smallCityRuinsStone = 300;
        public static readonly int smallCityLootOpportunities = 7;

        public static readonly int largeCityRuinsWood = 300;
        public static readonly int largeCityRuinsStone = 500;
        public static readonly int largeCityLootOpportunities = 10;

        //Townrebuilding cost
        public static readonly int townRebuildCostGold = 20000;
        public static readonly int townRebuildCostWood = 200;
        public static readonly int townRebuildCostStone = 200;
        /// <summary>
        /// Computed once at type initialization as four times WorldDate.hoursPerWeek;
        /// townRuinsLootTime below uses a single week.
        /// </summary>
        public static readonly int townRebuildTime = WorldDate.hoursPerWeek * 4;
        public static readonly int townRuinsLootTime = WorldDate.hoursPerWeek;

        public static readonly int townRuinsLootChance = 80;
        public static readonly int townRuinsMinGoldFind = 750;
        public static readonly int townRuinsMaxGoldFind = 1250;
        #endregion
        #region Patrol
        /// <summary>
        /// Resolves to GeneralStatMax, 100.
        /// </summary>
        public static readonly int starPoolCap = GeneralStatMax;

        public static readonly string unknownPatrolIcon = "unknownPatrol";
        public static readonly int patrolPerceptionDC = 17;
        #endregion
        public static readonly int maxCompanions = 4;
        public static readonly int numberOfHeroes = 10;

        #region Weather
        public static readonly float minStormDiameter = 2f;
        public static readonly float maxStormDiameter = 6f;

        /// <summary>
        /// The temperature thresholds run downward: extreme heat 60, hot 35, temperate 20, cold 5,
        /// extreme cold -20.
        /// </summary>
        public static readonly float weatherExtremeHeat = 60;
        public static readonly float weatherHot = 35;
        public static readonly float weatherTemperate = 20;
        public static readonly float weatherCold = 5;
        public static readonly float weatherExtremeCold = -20;

        /// <summary>
        /// Stamina losses are stored as negative values, so they are deltas rather than amounts to
        /// subtract.
        /// </summary>
        public static readonly float extremeHeatStaminaLoss = -10;
        public static readonly float hotStaminaLoss = -5;
        public static readonly float extremeColdStaminaLoss = -10;

        //fronts
        public static readonly int weatherColdFront = -10;
        public static readonly int weatherTemperateFront = 0;
        public static readonly int weatherHeatFront = 10;

        /// <summary>
        /// These front-change bounds are floats, so a span between 2 and 10 days can be fractional.
        /// </summary>
        public static readonly float frontChangeDaysMin = 2;
        public static readonly float frontChangeDaysMax = 10;

        //storms
        public static readonly int maxSpringStorms = 8;
        public static readonly int maxSummerStorms = 4;
        public static readonly int maxFallStorms = 2;
        public static readonly int maxWinterStorms = 4;

        //seasons
        public static readonly int januaryTempModifier = -30;
        public static readonly int februaryTempModifier = -15;
        public static readonly int marchTempModifier = 0;
        public static readonly int aprilTempModifier = 0;
        public static readonly int mayTempModifier = 5;
        public static readonly int juneTempModifier = 10;
        public static readonly int julyTempModifier = 10;
        public static readonly int augustTempModifier = 5;
        public static readonly int septemberTempModifier = 0;
        public static readonly int octoberTempModifier = -5;
        public static readonly int novemberTempModifier = -10;
        public static readonly int decemberTempModifier = -20;
        #endregion
        #region Character creation
        /// <summary>
        /// Reached as Constants.LifeSpan.Min and Constants.LifeSpan.Max, which bound a span of 60
        /// to 90.
        /// </summary>
        public static class LifeSpan
        {
            public static readonly int Min = 60;
            public static readonly int Max = 90;
        }
        #endregion
        #region Towns & National Management
        public static readonly int nearbyTownsMaxDistance = 10;
        #endregion
        #region Color
        /// <summary>
        /// Unity's three-argument Color constructor sets alpha to 1, so this gray is fully opaque.
        /// </summary>
        public static readonly Color grayedOutButtonColor = new Color(.67f, .67f, .67f);
        public static readonly Color defaultButtonColor = Color.white;
        #endregion

        #region Graphics
        /// <summary>
        /// Not readonly, so this toggle time can be changed at runtime, unlike ScreenFadeDuration.
        /// </summary>
        public static float ScreenResolutionToggleTime = 1f;
        public static readonly float ScreenFadeDuration = 0.4f;
        #endregion

        #region AI
        /// <summary>
        /// SpeedUpBeginDelay and SpeedUpInterval are mutable; EnemyActionDelay and GuardAlertLevel
        /// are readonly.
        /// </summary>
        public static float SpeedUpBeginDelay = 0.5f;
        public static float SpeedUpInterval = 0.4f;
        public static readonly float EnemyActionDelay = 1f;
        public static readonly float GuardAlertLevel = -50;
        #endregion

        #region Spell Crits
        /// <summary>
        /// Both crit values are const, so they are compiled into callers; HungerMaxThreshold below
        /// reads the multiplier.
        /// </summary>
        public const float SpellCritPercentageMultiplier = 200f;
        public const float SpellCritChance = 5f;
        #endregion

        #region Needs and Wellbeing
        #region Food related constants
        public static readonly int FoodStuffRequiredPerAdult = 2;
        public static readonly int FoodStuffRequiredPerChild = 1;
        public static readonly int MealsToHaveOnHand = 2;

        public static readonly float HungerPerDay = 13f;
        public static readonly float NPCHungerPerDay = 10f;
        /// <summary>
        /// Takes its value of 200 from SpellCritPercentageMultiplier, so changing the crit
        /// multiplier also moves this hunger ceiling.
        /// </summary>
        public static readonly float HungerMaxThreshold = SpellCritPercentageMultiplier;
        /// <summary>
        /// Hunger thresholds ascend: starving 0, hungry 30, full 70, stuffed 100 (GeneralStatMax),
        /// maximum 200.
        /// </summary>
        public static readonly float FullThreshold = 70;
        public static readonly float StuffedThreshold = GeneralStatMax;
        public static readonly float HungryThreshold = 30;
        public static readonly float StarvingThreshold = 0;
        public static readonly float StarvingDamage = 5;
        public static readonly float HungerWellbeingDamage = -5;
        /// <summary>
        /// Static readonly initializers run in textual order. This works because HungryThreshold is
        /// declared above it and is already 30; pointing it at a field declared later would read
        /// that field's default, 0.
        /// </summary>
        public static readonly float HungerNotificationThreshold = HungryThreshold;
        #endregion
        public static readonly float relationshipDecay = 1f;
        public static readonly float OverexertionHoursToReset = 8;
        public static readonly float WellBeingMax = GeneralStatMax;
        public const int RunApCost = 2;
        #endregion

        #region Stats
        public static readonly int StatDefaultUntrained = 0;
        public static readonly int StatSubDefaultUntrained = 0;
        public static readonly int TasteHistory = 60;
        public static readonly float MaintenanceRate = .1f;
        public static readonly float HirelingWorkerPay = 120; //per month
        public static readonly float HirelingSlavePay = 0; //per month
        public static readonly float HirelingApprenticePay = 1200; //a year        
        /// <summary>
        /// AgeOfChild and AgeOfAccountability are const, so they are compiled into callers.
        /// </summary>
        public const int AgeOfChild = 3;
        public const int AgeOfAccountability = 16;
        #endregion

        #region Stockpile
        /// <summary>
        /// Food yield per unit of each source: 50 per livestock, 10 per grain, 2 per fish.
        /// </summary>
        public static readonly int FoodPerLivestock = 50;
        public static readonly int FoodPerGrain = 10;
        public static readonly int FoodPerFish = 2;
        public static readonly int baseAddictionAlcoholWithdrawal = 40;
        public static readonly int WithdrawalDays = 30;
        public static readonly int demandAge = 30;
        #endregion

        #region Studies
        public static readonly int StudyDuration = 24;
        #endregion

        #region Stockpile
        /// <summary>
        /// A second Stockpile region; StockpileProductionMax resolves to GeneralStatMax, 100.
        /// </summary>
        public static readonly int StockpileDefaultMax = 20;
        public static readonly int StockpileFoodMax = 250;
        public static readonly int StockpileProductionMax = GeneralStatMax;
        #endregion

        #region Map Speed
        /// <summary>
        /// mapTravelTime and DungeonRoomMoveThrottleTime are mutable; dayNightCycleOn is readonly.
        /// </summary>
        public static float mapTravelTime = .5f;
        public static float DungeonRoomMoveThrottleTime = 1.25f;
        public static readonly bool dayNightCycleOn = true;
        #endregion

        #region Guard stuff
        public static readonly int SafeThreshold = 25;
        public static readonly int SafetyPerTurn = 5;
        #endregion
        #region Relationship Modifiers
        public static readonly float chanceIncitingIncidentAtDefault = 30;
        public static readonly float chanceIncitingIncidentAtInn = 80;
        public static readonly float chanceIncitingIncidentAtHome = 10;
        #endregion

        #region NPC Decisions
        /// <summary>
        /// Of the need weights below, only fFood (59) and fSleep (41.667) differ from the common
        /// value of 6.
        /// </summary>
        public static readonly float DesireMax = 1000;
        //Sex
        public static readonly float fSex = 6;
        //Food
        public static readonly float fFood = 59;
        //Marriage
        public static readonly float fMarriage = 6;
        //Fun
        public static readonly float fFun = 6;
        //Activity
        public static readonly float fActivity = 6;
        //Travel
        public static readonly float fTravel = 6;
        //Baby
        public static readonly float fBaby = 6;
        //Social
        public static readonly float fSocial = 6;
        //Shelter
        public static readonly float fShelter = 6;
        //Sleep
        public static readonly float fSleep = 41.667f;
        //Learn new skill
        public static readonly float fLearnNewSkill = 6;
        public static readonly float fImproveSkill = 6;
        //Talk time
        public static readonly float fTalkTime = 6;
        #endregion

        #region NPC Generator

        #region Spell Schools
        
        /// <summary>
        /// This field is neither readonly nor const, so both the list and its reference can change.
        /// Its school order (Fire, Arcane, Ice, Earth, Storm) differs from allSpellSchools and
        /// Spells.allSchools, and editing one list does not update the others.
        /// </summary>
        public static List<string> spellSchools = new List<string> { "Fire", "Arcane", "Ice", "Earth", "Storm" };
        #endregion
        #region Odds
        /// <summary>
        /// The odds are mutable ints, not readonly, so they can be tuned at runtime.
        /// </summary>
        public static int OddsPregnancy = 5;
        public static int OddsInfertility = 18;
        public static int OddsHomosexual = 2;
        public static int OddsRightHanded = 90;
        public static int OddsMale = 51;
        #endregion
        #region Skill Teaching
        public static readonly int NPCSkillTeachRequirement = 1;
        public static readonly int TeacherBetterRequirement = 1;
        #endregion
        #endregion

        #region Skeleton Quests
        public static readonly int TracksToPlaceForQuestLocations = 4;

        #region Lifecycle
        /// <summary>
        /// Computed at type initialization as 90 times WorldDate.hoursPerDay.
        /// </summary>
        public static readonly int MissingDeclaredDead = WorldDate.hoursPerDay * 90;
        #endregion
        public static readonly int MaxRelicQuests = 1;
        public static readonly int MaxMonsterQuestsPerLair = 1;
        public static readonly int MaxGeneralPurposeQuests = 999;
        public static readonly int NPCQuestChance = 33;
        #endregion

        #region Patrols
        public static readonly int MaxNumberOfMonsterPatrols = 4;
        public static readonly int MaxNumberOfNPCPatrols = 3;
        #region Spawn Caps
        public static readonly int MonsterPatrolSpawnCap = 1;
        public static readonly int NPCPatrolSpawnCap = 2;
        #endregion

        #region Spawn Chances
        public static readonly int ChanceToGenerateMonsterPatrol = 30;
        public static readonly int ChanceToGenerateNPCPatrol = 5;
        #endregion

        public static readonly int CullingRange = 7;

        public static readonly int WeakPatrolBudgetReduction = 50;
        #endregion

        #region Threat Levels
        /// <summary>
        /// Integer division: 100 / 20 gives 5. Raising GeneralStatMax to 110 still gives 5, because
        /// 110 / 20 truncates.
        /// </summary>
        public static readonly int WeeklyThreatDecay = GeneralStatMax / 20;
        /// <summary>
        /// The only negative threat gain here, so defeating a monster lowers threat.
        /// </summary>
        public static readonly int ThreatGainOnMonsterDefeated = -5;
        public static readonly int ThreatGainOnMonsterSighting = 5;
        public static readonly int ThreatGainOnMonsterAttack = 10;
        /// <summary>
        /// 100 / 2 gives 50.
        /// </summary>
        public static readonly int ThreatGainOnMonsterTownAttack = GeneralStatMax / 2;
        /// <summary>
        /// Threat thresholds ascend: investigate a lair at 25, kill at 50 (ThreatThresholdToKillX),
        /// destroy a lair at 100.
        /// </summary>
        public static readonly int ThreatThresholdToInvestigateLair = 25;
        public static readonly int ThreatThresholdToKillX = GeneralStatMax / 2;
        public static readonly int ThreatThresholdToDestroyLair = GeneralStatMax;
        #endregion
        #region Map/UI

        public static readonly float minTimeBetweenFloatyText = 0.5f;
        public static readonly float hoverPopupTime = 0.2f;

        public static readonly int defaultCastBoxPower = 1;
        public static readonly float showCastBoxTime = .3f;
        public static readonly float npcPortraitAnimationTime = .75f;
        #endregion
        #region Hexmap
        /// <summary>
        /// Three orbit lengths of 30, 42 and 54 days, each multiplied by WorldDate.hoursPerDay and
        /// stored as floats.
        /// </summary>
        public static readonly float[] moonOrbitDurations = {WorldDate.hoursPerDay * 30,
                                                             WorldDate.hoursPerDay * 42,
                                                             WorldDate.hoursPerDay * 54 };
        public static readonly float moonPowerBoost = 20f;
        #endregion

        #region Characters
        public static readonly int NPCStartingSkills = 5;
        #endregion

        #region Location
        public static readonly float buildingHoursPassedOnLeaving = 1;
        #endregion
        
        #region Spells
        public static readonly float spellShortRangeMultiplier = 2;
        #endregion

        #region Town boundaries
        public static readonly int townDispelFieldChance = 33;
        #endregion
        #region Enchanting
        public static readonly float mapEffectProtectionModifier = 2;
        public static readonly float iceWallTemperatureEffect = 1.5f;
        #endregion

        #region Camoflauge
        public static readonly int fogStealthAmount = 20;
        #endregion
        #region Actions
        public static readonly float experimentationBaseSuccess = 5f; //base chance per point above 50 done
        public static readonly float experimentationSpellChance = 5; //chance to learn a spell instead
        public static readonly int experimentationStaminaCost = 80; //base
        public static readonly float animalHandlingTrainingStaminaCost = 50;
        #endregion

        #region Ship Travel
        public static readonly int shipTravelEncounterChance = 5;
        #endregion

        #region Skill Categories
        /// <summary>
        /// The skill lists are separate List instances. allPlayerUsefulSkills includes Grinding and
        /// Run, which allLearnableSkills does not, and the spell school stats appear only in
        /// allLearnableSkills.
        /// </summary>
        public static readonly List<Stat> allLearnableSkills = new List<Stat> { Stat.Arcane,
            Stat.Fire, Stat.Ice, Stat.Storm, Stat.Earth, Stat.Stealth, Stat.Weapons,
            Stat.BladedWeapon, Stat.BluntWeapon, Stat.RangedWeapon, Stat.Perception,
            Stat.Persuasion, Stat.Athletics, Stat.Strength, Stat.Scholarship,
            Stat.Craft, Stat.Enchanting, Stat.HandleAnimal, Stat.Perform, Stat.Survival,
            Stat.Fishing, Stat.Creativity, Stat.Cooking, Stat.CraftPotion, Stat.CraftAlcohol, Stat.CraftWeapon,
            Stat.CraftArmor, Stat.CraftJewelry, Stat.CraftTailoring, Stat.Merchant, Stat.Medicine, Stat.Leadership };
        public static readonly List<Stat> allPlayerUsefulSkills = new List<Stat> { Stat.Stealth,
            Stat.Weapons, Stat.BladedWeapon, Stat.BluntWeapon, Stat.RangedWeapon, Stat.Perception,
            Stat.Persuasion, Stat.Athletics, Stat.Strength, Stat.Scholarship,
            Stat.Craft, Stat.HandleAnimal, Stat.Perform, Stat.Survival, Stat.Fishing,
            Stat.Cooking, Stat.Grinding, Stat.Run};

        /// <summary>
        /// Holds the same five schools as allSpellSchools, but as Stat values instead of School
        /// values.
        /// </summary>
        public static readonly List<Stat> allExpStats = new List<Stat> { Stat.Arcane, Stat.Earth,
            Stat.Fire, Stat.Ice, Stat.Storm};

        public static readonly List<School> allSpellSchools = new List<School> { School.Arcane,
            School.Fire, School.Ice, School.Storm, School.Earth};

        /// <summary>
        /// Readonly fixes only the list reference; code can still add or remove entries in this and
        /// the other readonly lists.
        /// </summary>
        public static readonly List<Stat> undesirableStats = new List<Stat> { Stat.AddictionAlcohol,
            Stat.AddictionFood, Stat.BloodAlcohol, Stat.CastStamina, Stat.Stress};

        /// <summary>
        /// One lore stat per creature type, kept in a single list for iteration.
        /// </summary>
        public static readonly List<Stat> allLoreStats = new List<Stat> { Stat.LoreBat, Stat.LoreGoblin, Stat.LoreSkeleton, Stat.LoreSpider,
            Stat.LoreWolf, Stat.LoreBandit, Stat.LoreEttin, Stat.LoreScorpion, Stat.LoreCrocodon, Stat.LoreSlime,
            Stat.LoreBoar, Stat.LoreGargoyle, Stat.LoreHawk};
        #endregion

        #region Skill Ranges
        /// <summary>
        /// The upper bounds use integer division of GeneralStatMax (100 / 10 = 10, 100 / 25 = 4).
        /// secondaryStatRange is a fixed literal and does not follow that const.
        /// </summary>
        public static readonly (int, int) primaryStatRange = (5, GeneralStatMax / 10); //5-10
        public static readonly (int, int) secondaryStatRange = (3, 6); //3-6
        public static readonly (int, int) tertiaryStatRange = (0, GeneralStatMax / 25); //0-4
        #endregion

        #region Feature Toggles
        /// <summary>
        /// Every toggle is a mutable static bool under the "EnabledFeatures." prefix. Only
        /// MageTower, NPCEditing and PlayerEditing start as true.
        /// </summary>
        [CommandPrefix("EnabledFeatures.")]
        public static class FeatureToggles
        {
            public static bool Enchanting = false;
            public static bool InfusingGems = false;
            public static bool MageTower = true;
            public static bool HexMapCasting = false;
            public static bool Followers = false;
            public static bool EconomyModifiers = false;
            public static bool EconomyImportExportModifiers = false;
            public static bool KnowledgeSystem = false;
            public static bool WealthSystem = false;
            public static bool GemGeneration = false;
            public static bool NPCEditing = true;
            public static bool PlayerEditing = true;
            public static bool BuyingLand = false;
            public static bool CombatPlayerAllies = false;
            public static bool Letters = false;
            public static bool Slavery = false;
            public static bool Mounts = false;
            public static bool Jokes = false;
            public static bool InnPerformance = false;
            public static bool NewRelationshipModifiers = false;
        }
        #endregion

        #region Animations
        /// <summary>
        /// The duration range is readonly; the per-minute rate is mutable and can be tuned at
        /// runtime.
        /// </summary>
        [CommandPrefix("Animations.")]
        public static class Animations
        {
            public static readonly Range hexMapMovementAnimationDurationRange = new Range(0.01f, 3f);
            public static float hexMapMovementAnimationDurationPerMinute = 0.0012f;
        }
        #endregion
        #region Spells
        /// <summary>
        /// Defaults for spell data, grouped under Constants.Spells.
        /// </summary>
        public static class Spells
        {
            public static readonly int defaultBaseExpCost = 100;
            public static readonly bool defaultRequiredDuringWorldGen = false;
            public static readonly Range defaultTierRange = new Range(0, 4);
            public static readonly LearnBy defaultLearnBy = LearnBy.Research;
            /// <summary>
            /// The reference is readonly, but the dictionary's entries can still be changed; each
            /// rank maps to a float, with Normal at 100.
            /// </summary>
            public static readonly Dictionary<RankType, float> rankModifiers = new Dictionary<RankType, float> { { RankType.Normal, 100f },
                { RankType.Lesser, 75f }, { RankType.Greater, 150f } };
            /// <summary>
            /// Same members and order as the outer allSpellSchools, but a separate instance.
            /// </summary>
            public static readonly List<School> allSchools = new List<School> { School.Arcane, School.Fire, School.Ice, School.Storm, School.Earth };

            /// <summary>
            /// The Ice and Storm icon names ("waterschool", "airschool") do not repeat their school
            /// names, unlike the other three.
            /// </summary>
            public static class Icons
            {
                public static readonly string schoolArcane = "arcaneschool";
                public static readonly string schoolFire = "fireschool";
                public static readonly string schoolIce = "waterschool";
                public static readonly string schoolStorm = "airschool";
                public static readonly string schoolEarth = "earthschool";
            }
            /// <summary>
            /// Constants.Spells.Upgrades is a different type from Constants.Upgrades further down,
            /// though both set defaultBaseExpCost to 100.
            /// </summary>
            public static class Upgrades
            {
                public static readonly int defaultBaseExpCost = 100;
            }
        }
        #endregion
        #region Lair Stats
        public static class LairStats
        {
            /// <summary>
            /// No values are given explicitly, so Small is 0, Medium is 1 and Large is 2.
            /// </summary>
            public enum Size
            {
                Small,
                Medium,
                Large,
            }

            /// <summary>
            /// Written largest first, because GetLairSize returns the first entry the population
            /// reaches. In the opposite order, Small's 0 would match every non-negative population.
            /// This field is not readonly, so the whole dictionary can be replaced.
            /// </summary>
            public static Dictionary<Size, int> populationThresholds = new Dictionary<Size, int>
            {
                { Size.Large, 20 },
                { Size.Medium, 10 }, 
                { Size.Small, 0 }
            };

            /// <summary>
            /// Walks populationThresholds in enumeration order and returns the first size whose
            /// threshold is less than or equal to population. For example, 15 fails Large (20) and
            /// matches Medium (10); 20 matches Large; 3 matches Small.
            /// </summary>
            public static Size GetLairSize(int population)
            {
                foreach(var threshold in populationThresholds)
                {
                    var size = threshold.Key;
                    var count = threshold.Value;
                    if(population >= count)
                    {
                        return size;
                    }
                }

                // Reached only when population is below every threshold, meaning a negative value,
                // since Small's threshold is 0.
                return Size.Small; //default
            }

            /// <summary>
            /// Encounter chance rises with lair size: 30 small, 50 medium, 70 large.
            /// </summary>
            public static Dictionary<Size, int> encounterChance = new Dictionary<Size, int>
            {
                { Size.Small, 30 },
                { Size.Medium, 50 },
                { Size.Large, 70 }
            };

            /// <summary>
            /// As a const, this is compiled into callers.
            /// </summary>
            public const int decreasedEncounterChancePerDistance = 7;
        }
        #endregion

        #region Upgrades
        /// <summary>
        /// Separate from Constants.Spells.Upgrades; code must qualify the name to pick the right
        /// one.
        /// </summary>
        public static class Upgrades
        {
            public static readonly int defaultBaseExpCost = 100;
        }
        #endregion
    }
}
