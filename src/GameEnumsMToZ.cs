/*
 * Shared value types for game code: one interface and many enums. Most enums take implicit values
 * counting up from 0 in listed order, so the first member is the default and inserting a member
 * renumbers everything after it. A few set explicit numbers, which keeps each value fixed but can
 * leave 0 or other numbers without a name. Where members run from low to high or worst to best,
 * their numbers can be compared directly.
 */
using System;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage {
    /// <summary>
    /// Pairs a readiness check, IsReady, with a callback, OnProcessed; any Schedulable must also
    /// implement ISaveable.
    /// </summary>
    public interface Schedulable : ISaveable {
        void OnProcessed();
        bool IsReady();
    }

    /// <summary>
    /// Implicit values from Local = 0; the lowercase question_ members keep those spellings in
    /// ToString, and Enum.Parse matches names case-sensitively unless told otherwise.
    /// </summary>
    public enum MemoryType {
        Local,
        Social,
        Military,
        Political,
        Economic,
        Crime,
        Adventure,
        Secret,
        Personal,
        Monster,
        MissingPerson,
        Sighting,
        ConversationTopic,
        AskAboutDay,
        Flatter,
        ReceiveGift,
        GaveGift,
        Joke,
        Compliment,
        Dance,
        Question,
        Hug,
        Lend,
        Married,
        Hunting,
        Negotiate,
        Insult,
        Fishing,
        Invite,
        NewJob,
        question_job,
        question_familymember,
        question_birthday,
        question_skills,
        question_favoritefood,
        question_petname,
        question_whyhere,
        question_reputation,
        CheerUp,
        Unburden,
        TeachSkill,
        KeyRumor,
        TurnRomantic,
        HearJoke,
        Created,
        Purchase,
        OutOfStock,
        Travel,
        Job,
        Commitment,
        DefeatedMonsterPatrol,
        MonsterAttack,
        MonsterAttackTown,
        Captured,
        Eat,
        Drink,
        Gamble,
        Sit,
        PaidWage,
        LostJob,
        CouldntPayRent,
        MovedNewTown,
        Begged,
        Attacked,
        Bribed,
        MovedNewHome,
        MonsterSpotted,
        FollowingStopped,
        FollowingStart,
        SearchedTracks,
        AskHaveYouSeen,
        Death,
        SawTheft,
        BabyBorn,
        AskMeal,
        Duel,
        CCTeacher,
        CCRival,
        LairDestroyed,
    }

    /// <summary>
    /// None to Lots rise from 0 to 3 and Custom is 4, so a check such as value &gt;= Many also
    /// takes Custom.
    /// </summary>
    public enum MonsterRacePopulationPreset {
        None,
        Some,
        Many,
        Lots,
        Custom,
    }

    public enum MonsterRole {
        Minion,
        Soldier,
        Artillery,
        Controller,
        Brute,
        Harasser,
        Lurker,
    }

    public enum MonsterTrait {
        Guard,
        Loud,
        Quiet,
    }

    /// <summary>
    /// All is 0, so an unset filter reads as All.
    /// </summary>
    public enum NPCMenuFilter {
        All,
        AboveMarket,
        BelowMarket,
        Action,
        Food,
        Drink,
        Sleep,
        HireHero,
        Armor,
        Weapon,
        Gear,
        Goods,
        Materials,
        Treasure,
        DraftAnimal,
        BookPassage,
        Administration,
        Loan,
        Slave,
    }

    /// <summary>
    /// Single-letter members numbered 0 to 4; WorldEvent uses the same letters from 1 because its
    /// None takes 0.
    /// </summary>
    public enum NobleHouse {
        A,
        B,
        C,
        D,
        E,
    }

    public enum NotificationCategory {
        General,
        WorldEvent,
        Financial,
        Mail,
        Knowledge,
        Boats,
    }

    public enum Obstacle {
        Pit,
        Climb,
    }

    public enum OutOfSync {
        Stats,
    }

    public enum Perspective {
        Wide,
        NorthSouth,
        EastWest,
    }

    public enum ProcessAction {
        Butcher,
        Grind,
    }

    /// <summary>
    /// After Any = 0, Same to Far run 1 to 4, so a larger number is farther; in such comparisons
    /// Any ranks below Same.
    /// </summary>
    public enum Proximity {
        Any,
        Same,
        Near,
        Middle,
        Far,
    }

    /// <summary>
    /// Explicit steps of 20 from Inferior = 20 to Exceptional = 100; 0 has no name, so
    /// default(Quality) prints as 0, and a value such as 50 can exist only through a cast.
    /// </summary>
    public enum Quality {
        Inferior = 20,
        Normal = 40,
        Good = 60,
        Excellent = 80,
        Exceptional = 100,
    }

    public enum QuestLogLocationDescription {
        None,
        Direction,
        Name,
        NameAndDirection,
    }

    /// <summary>
    /// Test is 0, so an unset QuestSourceType reads as Test.
    /// </summary>
    public enum QuestSourceType {
        Test,
        TownDefaultState,
        GoblinRaid,
        Gather,
        NearbyBanditLair,
        NearbyGoblinLair,
        NearbySkeletonLair,
        NearbySpiderLair,
        NearbyWolfLair,
        StarterQuests,
    }

    /// <summary>
    /// Starts at Bandit = 1 and counts up to Worm = 20, so 0 has no name; for example Goblin is 10
    /// and Skeleton 16, the same numbers QuestRaceType uses.
    /// </summary>
    public enum RaceType {
        Bandit = 1,
        Bat,
        Boar,
        Crocodon,
        Deer,
        Ettin,
        Fox,
        Fish,
        Gargoyle,
        Goblin,
        Hare,
        Hawk,
        Human,
        Polymorphs,
        Scorpion,
        Skeleton,
        Slime,
        Spider,
        Wolf,
        Worm,
    }

    public enum RankType {
        Normal,
        Lesser,
        Greater,
    }

    /// <summary>
    /// Common = 0 up to Mythic = 5, so higher tiers have larger numbers.
    /// </summary>
    public enum Rarity {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary,
        Mythic,
    }

    public enum ReactionType {
        Greeting,
        IdleBanter,
    }

    /// <summary>
    /// None is -1 and Any is 0, so default(RelationshipState) is Any, not None. Loathe = 1 through
    /// BestFriend = 11 rise in order; for example, state &gt;= GoodFriend (9) matches GoodFriend,
    /// CloseFriend and BestFriend.
    /// </summary>
    public enum RelationshipState {
        None = -1,
        Any,
        Loathe,
        Hate,
        Despise,
        Disapprove,
        Ambivalent,
        NoOpinion,
        Acquaintance,
        CasualFriend,
        GoodFriend,
        CloseFriend,
        BestFriend,
    }

    /// <summary>
    /// Any is 0, so an unset RelationshipType reads as Any.
    /// </summary>
    public enum RelationshipType {
        Any,
        Child,
        Parent,
        Spouse,
        Sibling,
        Other,
    }

    /// <summary>
    /// Fewer, Normal and Many are 0 to 2 and Custom is 3, so default(ResourceAmountPreset) is
    /// Fewer, not Normal.
    /// </summary>
    public enum ResourceAmountPreset {
        Fewer,
        Normal,
        Many,
        Custom,
    }

    public enum RoomEvent {
        None,
        Attack,
    }

    public enum RoomFeatureType {
        Door,
        Prop,
        Light,
        WallProp,
        Structure,
        Carpet,
        WallMaterial,
        FloorMaterial,
        CeilingMaterial,
        NestedSearchable,
    }

    /// <summary>
    /// Implicit values from Barracks = 0; the first seven members come before the alphabetical run
    /// that starts at AnimalPen (7).
    /// </summary>
    public enum RoomTypeDungeon {
        Barracks,
        Study,
        Dining,
        Hallway,
        StairwayUp,
        StairwayDown,
        Drain,
        AnimalPen,
        Armory,
        Bedroom,
        Brewery,
        BurialChamber,
        Chapel,
        Classroom,
        Crypt,
        DimensionalGate,
        DiningRoomLarge,
        DiningRoomSmall,
        Entrance,
        Exit,
        FoodStorage,
        Fountain,
        GeneralStorage,
        GenericWorkArea,
        Jail,
        Kitchen,
        Laboratory,
        Library,
        MassSleepingArea,
        PlanarGate,
        Shop,
        Shrine,
        Smithy,
        Stable,
        StatueMuseum,
        SummoningRoom,
        Tavern,
        Teleporter,
        Temple,
        ThroneRoom,
        Tomb,
        TrainingArea,
        Treasure,
        TrophyHall,
        Well,
    }

    /// <summary>
    /// None is 0, so an unset SceneSetup reads as None.
    /// </summary>
    public enum SceneSetup {
        None,
        HexMap,
        PlayerMageTower,
        HexExploration,
        InsideTown,
        InsideCampsite,
        InsideBuilding,
        InsideDungeon,
        InsideBattle,
        InsideEncounter,
    }

    /// <summary>
    /// Fire to Arcane are 0 to 4 and None is 5, so default(School) is Fire. Stat numbers the same
    /// five names from 1, so a cast is off by one: (Stat)School.Fire is Stat.None, and School.Ice
    /// (1) matches Stat.Ice (2).
    /// </summary>
    public enum School {
        Fire,
        Ice,
        Storm,
        Earth,
        Arcane,
        None,
    }

    /// <summary>
    /// Any is 0; Spring to Winter are 1 to 4.
    /// </summary>
    public enum Season {
        Any,
        Spring,
        Summer,
        Fall,
        Winter,
    }

    public enum SimContext {
        PlayerIsHere,
        PlayerIsNearby,
        HistGen,
        Birthday,
    }

    /// <summary>
    /// Explicit values fall as the unit shrinks, Generations = 50 down to Minutes = 1, so a larger
    /// number means a coarser scale; the steps are uneven and 0 has no name.
    /// </summary>
    public enum SimTimeScale {
        Generations = 50,
        Years = 20,
        Months = 10,
        Days = 5,
        Hours = 2,
        Minutes = 1,
    }

    public enum Slot {
        Head,
        Neck,
        Weapon,
        Offhand,
        Ring,
        Body,
        Feet,
    }

    /// <summary>
    /// Increases are 0 to 4 and decreases 5 to 9 in the same size order, so value % 5 gives the
    /// size and value &lt; 5 means an increase; for example, LargeDecrease (8) % 5 = 3, the same as
    /// LargeIncrease.
    /// </summary>
    public enum SoulEffect {
        TinyIncrease,
        SmallIncrease,
        MediumIncrease,
        LargeIncrease,
        HugeIncrease,
        TinyDecrease,
        SmallDecrease,
        MediumDecrease,
        LargeDecrease,
        HugeDecrease,
    }

    /// <summary>
    /// Low = 0 up to Abundant = 4 in rising order.
    /// </summary>
    public enum SoulTier {
        Low,
        Little,
        Moderate,
        Significant,
        Abundant,
    }

    /// <summary>
    /// None is 0 and the default.
    /// </summary>
    public enum SoundSourceType {
        None,
        WaterSource,
        WaterDrain,
        Goblins,
        Skeletons,
        Spiders,
        Wolves,
        Bandits,
        Bats,
        Boars,
        Crocodon,
        Ettin,
        Gargoyle,
    }

    public enum SpeechContext {
        StartCombat,
        StartCombatAlreadyEncountered,
        StartTurn,
        Attack,
        DealDamageSuccess,
        DealDamageFail,
        TakeDamage,
        Dodge,
        EnemyAllyRan,
        EnemyAllyDied,
        EnemyDied,
        PlayerCompanionRan,
        PlayerCompanionDied,
        EnemyIsRunning,
        OnLastEnemy,
    }

    /// <summary>
    /// Explicit 1 to 3, so each number matches the digit in its name; 0 has no name.
    /// </summary>
    public enum SpellEffectNumber {
        Effect1 = 1,
        Effect2 = 2,
        Effect3 = 3,
    }

    public enum SpellModificationType {
        WeaponDamageMultiplier,
    }

    /// <summary>
    /// Low, Medium and High are 0 to 2, so they can be compared by number.
    /// </summary>
    public enum SpellPowerLevel {
        Low,
        Medium,
        High,
    }

    /// <summary>
    /// None comes last at 4, so default(SpellType) is Projectile, not None.
    /// </summary>
    public enum SpellType {
        Projectile,
        Field,
        Instant,
        Spot,
        None,
    }

    public enum SpellVFXMultitargetOccurences {
        PrimaryTargetOnly,
        Simultaneous,
        InOrder,
    }

    public enum SpellVFXOriginType {
        Caster,
        Target,
    }

    public enum SpellVFXTargetType {
        Occupant,
        Spot,
        Central,
    }

    /// <summary>
    /// Building is 0, so an unset SpendReason reads as Building.
    /// </summary>
    public enum SpendReason {
        Building,
        Marketplace,
        NewMageTower,
        ClearBounty,
        InnPerformance,
        GiveGift,
        TownGateToll,
        Bribe,
        TreasuryDeposit,
        MageTowerImprovement,
        HireHero,
        HireShip,
        BillPayment,
        BuildTown,
        Robbed,
    }

    /// <summary>
    /// Early, Mid and Late are 0 to 2 and Custom is 3, so default(StartingWorldDatePreset) is
    /// Early.
    /// </summary>
    public enum StartingWorldDatePreset {
        Early,
        Mid,
        Late,
        Custom,
    }

    /// <summary>
    /// Explicit numbers listed out of numeric order, so a member's place says nothing of its value.
    /// Any = -1 and None = 0, so default(Stat) is None; Fire to Arcane are 1 to 5.
    /// </summary>
    public enum Stat {
        Any = -1,
        None = 0,
        Fire = 1,
        Ice = 2,
        Storm = 3,
        Earth = 4,
        Arcane = 5,
        /// <summary>
        /// Celestial sits beside the school stats but its number, 86, follows MaximumProtection =
        /// 85.
        /// </summary>
        Celestial = 86,
        Stealth = 6,
        Weapons = 7,
        BluntWeapon = 87,
        BladedWeapon = 88,
        RangedWeapon = 89,
        Perception = 8,
        Persuasion = 9,
        Athletics = 10,
        Strength = 11,
        Scholarship = 12,
        Craft = 13,
        Enchanting = 14,
        HandleAnimal = 15,
        Perform = 16,
        Survival = 17,
        Creativity = 18,
        Luck = 19,
        Jump = 20,
        Climb = 21,
        Run = 22,
        DetectTrap = 23,
        MovementSpeed = 24,
        Hunting = 25,
        Fishing = 26,
        /// <summary>
        /// Dodge is 76, placed between Fishing = 26 and Cooking = 27.
        /// </summary>
        Dodge = 76,
        Cooking = 27,
        CraftPotion = 28,
        CraftAlcohol = 29,
        CraftWeapon = 30,
        CraftArmor = 31,
        CraftJewelry = 32,
        CraftTailoring = 33,
        Merchant = 34,
        Medicine = 35,
        Leadership = 36,
        LoreBat = 37,
        LoreGoblin = 38,
        LoreSkeleton = 39,
        LoreSpider = 40,
        LoreWolf = 41,
        LoreBandit = 42,
        LoreEttin = 43,
        LoreScorpion = 44,
        LoreCrocodon = 45,
        LoreSlime = 46,
        LoreBoar = 47,
        LoreGargoyle = 48,
        LoreHawk = 49,
        MaxHP = 50,
        ResistancePoison = 51,
        ResistanceBleed = 52,
        ResistanceFear = 53,
        ResistanceAlcohol = 54,
        ResistanceHeat = 55,
        ResistanceCold = 56,
        BloodAlcohol = 57,
        Stress = 58,
        Attire = 59,
        FirstImpression = 60,
        Grinding = 61,
        CastStamina = 62,
        AddictionFood = 63,
        AddictionAlcohol = 64,
        Fertility = 65,
        Accuracy = 66,
        Damage = 67,
        CritChance = 68,
        CritDamage = 69,
        /// <summary>
        /// Armor jumps to 71 after CritDamage = 69, and 70 is not used by any member.
        /// </summary>
        Armor = 71,
        MagicalArmor = 72,
        MaximumProtection = 85,
        MaxMana = 74,
        ManaGainedPerRound = 75,
        HealingFromSleep = 79,
        RelationshipGainsPercent = 77,
        WellbeingGains = 78,
        BattleStartAP = 80,
        Prestige = 81,
        TraversalSpeed = 82,
        InventorySlots = 83,
        /// <summary>
        /// The highest value is RangedWeapon = 89, so 90 is the lowest number above every member.
        /// </summary>
        LifetimeInMinutes = 84,
    }

    public enum StorageType {
        General,
        Livestock,
        Goods,
        Equipment,
        Cold,
        Book,
    }

    /// <summary>
    /// None is 0, so an unset SubjectCategory reads as None.
    /// </summary>
    public enum SubjectCategory {
        None,
        Person,
        Place,
        Items,
        Interests,
        History,
        Services,
        Calendar,
        Rival,
        Creatures,
    }

    public enum SwingOrientations {
        Push,
        Pull,
    }

    /// <summary>
    /// Plus, Minus, Multiply and Divide are 0 to 3.
    /// </summary>
    public enum Symbol {
        Plus,
        Minus,
        Multiply,
        Divide,
    }

    public enum TargetType {
        Single,
        Random,
        RandomEnemy,
        SelfBattle,
        SelfWorld,
        Area,
        Battle,
        Companion,
        World,
    }

    /// <summary>
    /// Cool, Temperate and Warm are 0 to 2 and Custom is 3, so default(TemperatureAdjustmentPreset)
    /// is Cool.
    /// </summary>
    public enum TemperatureAdjustmentPreset {
        Cool,
        Temperate,
        Warm,
        Custom,
    }

    public enum TerrainCombat {
        None,
        Dirt,
        Stone,
        Wood,
        Tundra,
        Sand,
        Swamp,
    }

    /// <summary>
    /// The lowercase names are what ToString returns and what Enum.Parse accepts by default; clear,
    /// hard and difficult are 0 to 2.
    /// </summary>
    public enum TerrainDifficulty {
        clear,
        hard,
        difficult,
    }

    /// <summary>
    /// FailCritical = -1 to SuccessCritical = 2 rise in order and 3 has no name. Fail1 = 4 and
    /// Fail2 = 5 are larger than every value in that group, so result &gt;= Success also matches
    /// them; SuccessTier1 to SuccessTier5 are 6 to 10. Fail = 0 is the default.
    /// </summary>
    public enum TestResult {
        FailCritical = -1,
        Fail = 0,
        Success = 1,
        SuccessCritical = 2,
        Fail1 = 4,
        Fail2 = 5,
        SuccessTier1 = 6,
        SuccessTier2 = 7,
        SuccessTier3 = 8,
        SuccessTier4 = 9,
        SuccessTier5 = 10,
    }

    /// <summary>
    /// Minutes = 0 up to Decades = 6; TimeUnit lists units in the opposite order, so a cast between
    /// them turns TimeType.Minutes (0) into TimeUnit.Year.
    /// </summary>
    public enum TimeType {
        Minutes,
        Hours,
        Days,
        Weeks,
        Months,
        Years,
        Decades,
    }

    /// <summary>
    /// Year = 0 down to Minute = 5, from the largest unit to the smallest.
    /// </summary>
    public enum TimeUnit {
        Year,
        Month,
        Week,
        Day,
        Hour,
        Minute,
    }

    /// <summary>
    /// Explicit 1, 2, 3, 6 and 8, so stepping by one passes the unnamed values 4, 5 and 7; 0 has no
    /// name either.
    /// </summary>
    public enum TownSize {
        Village = 1,
        SmallTown = 2,
        LargeTown = 3,
        SmallCity = 6,
        LargeCity = 8,
    }

    /// <summary>
    /// Every value is a multiple of 10, from None = 0 to Slaver = 170.
    /// </summary>
    public enum TownThemeType {
        None = 0,
        Mining = 10,
        Farming = 20,
        Pastoral = 30,
        Logging = 40,
        Quarry = 50,
        WineCountry = 60,
        Herbalism = 70,
        Frontier = 80,
        Woodworking = 90,
        Metalworking = 100,
        Textile = 110,
        College = 120,
        Artistic = 130,
        Noble = 140,
        Market = 150,
        Religious = 160,
        Slaver = 170,
    }

    /// <summary>
    /// InTown = 0 up to AwayFromTowns = 5; numbers grow as the names move from inside a town
    /// outward.
    /// </summary>
    public enum TownVicinity {
        InTown,
        TownLocationView,
        OnTownTile,
        NeighborTownTile,
        NearTownTile,
        AwayFromTowns,
    }

    /// <summary>
    /// Alphabetical with implicit values from TraitAmbitious = 0, so adding a trait in sorted place
    /// renumbers those after it.
    /// </summary>
    public enum TraitType {
        TraitAmbitious,
        TraitAttractive,
        TraitClever,
        TraitConfident,
        TraitCrafty,
        TraitEasygoing,
        TraitExample,
        TraitFlirty,
        TraitFunny,
        TraitHesitant,
        TraitIntense,
        TraitPlayful,
        TraitReserved,
        TraitSelfless,
        TraitSerious,
        TraitSimple,
        TraitStoic,
        TraitUnique,
        TraitVirtuous,
    }

    public enum TransitionSize {
        Small,
        Medium,
        Large,
    }

    public enum TrapState {
        Undetected,
        Detected,
        Disarmed,
    }

    public enum TrapType {
        Mechanical,
        Magical,
    }

    /// <summary>
    /// Uninitialized is 0, so a TravelState field that was never set reads as Uninitialized.
    /// </summary>
    public enum TravelState {
        Uninitialized,
        EnRoute,
        Arrived,
        UnableToReach,
    }

    public enum TreasureSize {
        Small,
        Medium,
        Large,
    }

    /// <summary>
    /// OnTalkToPerson is 0 and the default.
    /// </summary>
    public enum TriggerType {
        OnTalkToPerson,
        OnEnterLocationMapLevel,
        OnEnterSubLocation,
        OnPhaseStart,
        OnPhaseFinish,
        OnTimeReachedAtLocation,
        OnLeaveLocation,
        OnLeaveCombat,
        OnInventoryAdd,
        OnInventoryRemove,
        OnMenuItemSelected,
        OnPassTime,
    }

    /// <summary>
    /// Alphabetical from AutoEat = 0 to Wilderness, then HexMap, HexMapEnterHex and
    /// SpellPowerSlider are placed last, which keeps earlier numbers fixed.
    /// </summary>
    public enum Tutorial {
        AutoEat,
        Building,
        Combat,
        Dungeon,
        DungeonDoor,
        DungeonHover,
        Gold,
        HP,
        Hunger,
        Inventory,
        InventoryGround,
        InventoryLocation,
        LockedDungeonDoor,
        Marketplace,
        NoOneHome,
        Quest1,
        Quest2,
        Stamina,
        StaminaRestore,
        Start,
        Study,
        StudySleep,
        Talkout,
        Time,
        Town,
        OutsideTown,
        Tracks,
        Treasury,
        Wilderness,
        HexMap,
        HexMapEnterHex,
        SpellPowerSlider,
    }

    /// <summary>
    /// Marked Obsolete, so every use draws a build warning with the quoted message; HexMap is 3 and
    /// SideMenu 5, and 0 has no name.
    /// </summary>
    [Obsolete("Let's obsolete this whole thing, and go back to events.")]
    public enum UIUpdate {
        HexMap = 3,
        SideMenu = 5,
    }

    public enum UpdateCycle {
        EveryMonth,
        EveryYear,
    }

    /// <summary>
    /// None is 0; West, North, East and South are 1 to 4 in clockwise order, so the next value
    /// turns a quarter clockwise, with South (4) wrapping back to West (1).
    /// </summary>
    public enum WallFacing {
        None,
        West,
        North,
        East,
        South,
    }

    /// <summary>
    /// Destitute = 0 up to Affluent = 4, with Average = 2 in the middle.
    /// </summary>
    public enum WealthLevel {
        Destitute,
        Poor,
        Average,
        High,
        Affluent,
    }

    public enum WeaponType {
        Sword1H,
        Sword2H,
        Dagger,
        Axe,
        Polearm,
        Staff,
        Mace,
        Bow,
        Crossbow,
    }

    /// <summary>
    /// Fifteen levels from Depressed = 0 to Joyful = 14 in rising order, with Fine = 7 at the
    /// midpoint.
    /// </summary>
    public enum Wellbeing {
        Depressed,
        Miserable,
        Despondent,
        Gloomy,
        Sad,
        Bad,
        Unhappy,
        Fine,
        Content,
        Happy,
        Good,
        Great,
        Delight,
        Elation,
        Joyful,
    }

    /// <summary>
    /// Stored in a byte: Any = 0, Bad = 1, Great = 2.
    /// </summary>
    public enum WellbeingType : byte {
        Any,
        Bad,
        Great,
    }

    /// <summary>
    /// None takes 0, so the letters run from A = 1 to E = 5.
    /// </summary>
    public enum WorldEvent {
        None,
        A,
        B,
        C,
        D,
        E,
    }

    /// <summary>
    /// Small, Normal and Large are 0 to 2 and Custom is 3, so default(WorldSizePreset) is Small.
    /// </summary>
    public enum WorldSizePreset {
        Small,
        Normal,
        Large,
        Custom,
    }

    public enum WritingType {
        Letter,
        Book,
        Song,
    }

    /// <summary>
    /// OnCast is 0 and the default; Other is last at 8.
    /// </summary>
    public enum XPGainType {
        OnCast,
        OnResearch,
        OnExperiment,
        OnStudy,
        OnThesisFail,
        SmallReward,
        MediumReward,
        LargeReward,
        Other,
    }

}
