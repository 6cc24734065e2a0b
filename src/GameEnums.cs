/*
 * Declares the game's shared enumerations inside the Archmage namespace; they hold named constants
 * only, with no methods or shared state. Most take implicit values counted from 0 in declaration
 * order, so inserting or reordering a member renumbers every member after it. BookType, BuffType
 * and BuildingType pin explicit numbers, which stay fixed whatever the order. ActorType is the
 * only one that narrows its underlying type, to byte.
 */
namespace Archmage
{
    /// <summary>
    /// Nothing is listed first, so it is 0 and is the value of any default or uninitialized
    /// AICommand; Heal, last, is 9.
    /// </summary>
    public enum AICommand
    {
        Nothing,
        TravelTo,
        Work,
        Sleep,
        InteractWithBuilding,
        Wait,
        Busy,
        LookForPlayer,
        AttackTown,
        Heal,
    }

    public enum AbilitiesToUse
    {
        Enemy,
        Racial,
        All,
    }

    /// <summary>
    /// None is listed last, so it is 6, and a default AcquireAction is Hunt (0), not None; code
    /// that means no action has to assign None explicitly.
    /// </summary>
    public enum AcquireAction
    {
        Hunt,
        Forage,
        Herd,
        Fish,
        Cut,
        Mine,
        None,
    }

    /// <summary>
    /// Backed by byte, so the range is 0 to 255; the eleven members take 0 to 10. A default
    /// ActorType is Any (0), not None (1).
    /// </summary>
    public enum ActorType : byte
    {
        Any,
        None,
        Me,
        Other,
        Player,
        Primary,
        Present,
        Relevant,
        InitialSource,
        InitialTarget,
        Worker,
    }

    public enum AllowedLevel
    {
        TopLevel,
        Middle,
        Bottom,
        Any,
    }

    /// <summary>
    /// The member names are the strings StringToArchmageType parses, so renaming a member makes any
    /// text naming the old one fail to parse. Null is 0 and the default, and DrinkSparklingWine is
    /// 16.
    /// </summary>
    public enum ArchmageType
    {
        Null,
        DrinkAle,
        DrinkGoldenAle,
        DrinkSmallBeer,
        DrinkCider,
        DrinkBeer,
        DrinkMead,
        DrinkLongbeardLager,
        DrinkFeyKiss,
        DrinkJijijack,
        DrinkKassianWhiskey,
        DrinkMinotaursMane,
        DrinkTrollBloodwine,
        DrinkCommonWine,
        DrinkSpicedWine,
        DrinkFineWine,
        DrinkSparklingWine,
    }

    public enum BackgroundImageType
    {
        Main,
        Side,
        Top,
    }

    public enum BaseEnvironments
    {
        Desert,
        Tundra,
        Plains,
        Grasslands,
        Bog,
        BodyOfWater,
        Lava,
    }

    public enum BattleType
    {
        Standard,
        NoAdvantage,
        PlayerAdvantage,
        EnemyAdvantage,
    }

    /// <summary>
    /// Values rise in listed order from Introductory (0) to Master (5), so a numeric comparison
    /// ranks tiers by that order, and inserting a tier shifts every tier after it.
    /// </summary>
    public enum BookQuality
    {
        Introductory,
        Novice,
        Adept,
        Acolyte,
        Expert,
        Master,
    }

    /// <summary>
    /// Values are explicit and skip 3 and 4; casting 3 or 4 to BookType gives an unnamed value
    /// whose ToString is just the digits.
    /// </summary>
    public enum BookType
    {
        School = 0,
        Biography = 1,
        Monster = 2,
        Skill = 5,
        Recipe = 6,
        Personal = 7,
    }

    /// <summary>
    /// Values are explicit and not in declaration order: Any is 88, Armor 89 and GamblingWithdrawal
    /// 90, while 11 to 14, 17 and 23 are unused. Every value is distinct. A new member needs an
    /// unused number, 91 being the next above the highest, because a repeated number would make two
    /// names alias one value.
    /// </summary>
    public enum BuffType
    {
        None = 0,
        AccuracyPenalty = 1,
        Acid = 2,
        Any = 88,
        ActionPoints = 3,
        ActionPointsPercent = 4,
        AirPocket = 5,
        AlcoholWithdrawal = 6,
        GamblingWithdrawal = 90,
        ArcaneInsight = 7,
        ArmorReduction = 8,
        Bleed = 9,
        Blinded = 10,
        Burning = 15,
        Burrow = 16,
        CauseSomeBuff = 18,
        Charmed = 19,
        ColdSnap = 20,
        DamageMultiplier = 21,
        Deafened = 22,
        Diseased = 24,
        Dodge = 25,
        DodgeMelee = 26,
        DodgeRange = 27,
        Drunk = 28,
        Entangled = 29,
        Exhausted = 30,
        EyeLoss = 31,
        Feeding = 32,
        FlameShield = 33,
        Float = 34,
        Fly = 35,
        Fog = 36,
        Frenzy = 37,
        Frozen = 38,
        Gale = 39,
        Grieving = 40,
        Hangover = 41,
        Haste = 42,
        Hidden = 43,
        Hungry = 44,
        Imbue = 45,
        Incapacitated = 46,
        IncomingDamageModifier = 47,
        Insight = 48,
        Inspiration = 49,
        InternalBleeding = 50,
        Invisible = 51,
        Light = 52,
        Lit = 53,
        Miscast = 54,
        Muted = 55,
        Nausea = 56,
        Overburdened = 57,
        Overexertion = 58,
        Phased = 59,
        Pinned = 60,
        PlayerVisibility = 61,
        Poison = 62,
        Polymorphed = 63,
        Prone = 64,
        Resistances = 65,
        Satisfied = 66,
        Scared = 67,
        ScorchingHeat = 68,
        Shield = 69,
        Shrunk = 70,
        Skill = 71,
        Sleep = 72,
        Slippery = 73,
        Slow = 74,
        Starving = 75,
        Sticky = 76,
        StinkCloud = 77,
        Stuck = 78,
        Suffocating = 79,
        Tangled = 80,
        TargetBlock = 81,
        ToHit = 82,
        Unconscious = 83,
        Weak = 84,
        Wellbeing = 85,
        Wet = 86,
        Stat = 87,
        Armor = 89,
    }

    public enum BuildingCategory
    {
        Default,
        Raw,
        Workshop,
        Service,
        Civic,
        Dwelling,
    }

    /// <summary>
    /// Large is 0 and Small is 2, so numeric order runs opposite to size: as numbers Small is
    /// greater than Large.
    /// </summary>
    public enum BuildingSize
    {
        Large,
        Medium,
        Small,
    }

    /// <summary>
    /// Values step by 10 from Alchemist (10) to Winery (410), with None at 0 as the default. A new
    /// name placed between two members can take a number in the gap without changing any existing
    /// value.
    /// </summary>
    public enum BuildingType
    {
        None = 0,
        Alchemist = 10,
        AnimalTrader = 20,
        Armorer = 30,
        ArtistWorkshop = 40,
        Blacksmith = 50,
        Brewer = 60,
        Campsite = 70,
        Carpenter = 80,
        Conclave = 90,
        Distiller = 100,
        Docks = 110,
        FinancialHouse = 120,
        GlassMakersWorkshop = 130,
        GrainField = 140,
        Graveyard = 150,
        Healer = 160,
        Herbalist = 170,
        Home = 180,
        Inn = 190,
        Jeweler = 200,
        LoggingCamp = 210,
        Marketplace = 220,
        Mine = 230,
        Monument = 240,
        MonumentToAGreatPerson = 250,
        Outfitter = 260,
        Papermaker = 270,
        Pasture = 280,
        Quarry = 290,
        Rubble = 300,
        Shipwright = 310,
        Slaver = 320,
        Street = 330,
        Tailor = 340,
        Temple = 350,
        Theatre = 360,
        TownCenter = 370,
        TownWell = 380,
        Weaponsmith = 390,
        Weaver = 400,
        Winery = 410,
    }

    public enum ButtonCommand
    {
        Leave,
        Location,
        Custom,
    }

    public enum CalendarEventDescriptionTemp
    {
        GoblinAttack,
        FamousVisitor,
        Fire,
        Infestation,
        GrandFeast,
        FoodShortage,
        MagicExperimentAmok,
    }

    public enum CalendarEventType
    {
        Calendar,
        Military,
        Political,
        Economic,
        Personal,
        Quest,
        Other,
    }

    /// <summary>
    /// Implicit values run from Room (0) to WaterDrainRoom (48), so a default CardType is Room.
    /// Appending at the end keeps every existing number; inserting elsewhere shifts all later ones.
    /// </summary>
    public enum CardType
    {
        Room,
        Passageway,
        NorthPassageWay,
        Pitch,
        Pool,
        Gap,
        Entrance,
        Exit,
        BedroomFancy,
        DiningRoomSmall,
        DiningRoomLarge,
        Treasure,
        Kitchen,
        Jail,
        Tomb,
        Crypt,
        BurialChamber,
        TrophyHall,
        Fountain,
        ThroneRoom,
        GeneralStorage,
        MassSleeping,
        FoodStorage,
        Well,
        Smithy,
        Armory,
        MuseumOfStatues,
        Stable,
        AnimalPens,
        Brewery,
        Chapel,
        Shrine,
        Temple,
        Libary,
        Study,
        Laboratory,
        Tavern,
        Teleporter,
        DimensionalGate,
        Shop,
        GenericWorkArea,
        TrainingWorkArea,
        Classroom,
        Hallway,
        SummoningRoom,
        PlanarGate,
        StairwayDown,
        StairwayUp,
        WaterDrainRoom,
    }
}
