/*
 * Builds the Human race's set of dungeon room features by constructing one feature object per
 * entry and passing each to Add, together with a key string and either one tag string or an array
 * of tags. The constructor sets the race name and type and creates a System.Random from the name.
 * It then adds a first batch of general props, calls eighteen themed helper methods in a fixed
 * sequence, and finishes with stairways, levers, wall and ceiling materials, paintings, banners,
 * windows and structural pieces. Every AutoFillableRF and the one Cupboard receive that same
 * random instance, so the field has to be assigned before any of them is built. Most asset paths
 * are a folder prefix field joined to an asset name; the materials use bare names.
 */
using System;
using System.Collections.Generic;
using Defiance;
using QFSW.QC;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = System.Random;

namespace Archmage
{
    /// <summary>
    /// All registration happens inside the constructor, so an instance is fully populated by the
    /// time new returns. The class has no method that adds entries afterwards; the private helpers
    /// are called only from the constructor, and the static angle list is the only state shared
    /// between instances.
    /// </summary>
    public class DungeonRaceHuman : DungeonRace
    {
        /// <summary>
        /// Because of the alias in the using list, this is System.Random, not UnityEngine.Random.
        /// The one instance is handed to every AutoFillableRF and to the Cupboard, so any numbers
        /// those objects draw come from a single common sequence rather than one generator per
        /// feature.
        /// </summary>
        Random random;

        /// <summary>
        /// Folder prefixes that are concatenated with asset names. Each ends in a slash, so
        /// libraryProps + "Barrel1" yields "Library/Props/Barrel1"; without the slash the folder
        /// and asset names would run together. They are instance field initializers, so they are
        /// assigned before the constructor body runs and are ready for its first Add.
        /// </summary>
        string libraryProps       = "Library/Props/";
        /// <summary>
        /// Used only for stairway entries: Stairway_Down, Stairway_Up and ReservedColumn in the
        /// constructor, and CenterStaircase_Platform in AddLibraryStuff.
        /// </summary>
        string stairsProps        = "Library/Stairs/";
        /// <summary>
        /// Read only by AddFancyBedroomStuff, for the fancy beds, the single bed, the bed row and
        /// the plain double and single beds.
        /// </summary>
        string bedProps           = "Library/Beds/";
        /// <summary>
        /// Nested under the same Library/Props root as libraryProps, and itself the parent of
        /// envelopeProps. Used by the study, library, general storage and workroom helpers for
        /// books, papers, bookcases and book cupboards.
        /// </summary>
        string bookProps          = "Library/Props/Books/";
        /// <summary>
        /// A subfolder two levels below libraryProps; only the four letters entries in
        /// AddStudyStuff use it.
        /// </summary>
        string envelopeProps      = "Library/Props/Books/Letters/";
        /// <summary>
        /// Used for a mixed group of assets: the hostage, the crossbeam, the tavern mug, the coffee
        /// table, both couches, both footstools and the vanity.
        /// </summary>
        string tempAssets         = "Library/Belridex Temp Assets/";
        /// <summary>
        /// Besides potions, flasks and bottles, this prefix also supplies the inkpot in the study,
        /// the cup in AddFoodStuff and the potion and alchemy collections in the storage and
        /// workroom helpers.
        /// </summary>
        string alchemyProps       = "Library/Props/Alchemy/";
        /// <summary>
        /// Holds the same string as chairProps, so tables, stools and chairs all resolve into one
        /// folder; for example tableProps + "Stool" and chairProps + "Chair_01" both point under
        /// "Library/Props/Tables &amp; Chairs/".
        /// </summary>
        string tableProps         = "Library/Props/Tables & Chairs/";
        /// <summary>
        /// Read once, for the RoundTableCards entry in the constructor.
        /// </summary>
        string tableToppings      = "Library/Props/TableToppings/";
        /// <summary>
        /// Identical text to tableProps; changing only one of the two would split chairs and tables
        /// into separate folders.
        /// </summary>
        string chairProps         = "Library/Props/Tables & Chairs/";
        /// <summary>
        /// Supplies staffs, swords, daggers, axes, the weapon piles, the weapon rack, the leaning
        /// shields, the burial weapon stashes and also the WeaponDisplay prefab registered under
        /// the key crest.
        /// </summary>
        string weaponProps        = "Library/Props/Weapons/";
        /// <summary>
        /// Supplies the shrine bowl, both chandeliers and every entry in AddLighting. The melting
        /// candles and the work candle come from candlesProps instead.
        /// </summary>
        string lightingProps      = "Library/Props/Lighting/";
        /// <summary>
        /// A separate candle folder from lightingProps; used for the work candle and the five
        /// Lit_Candle prefabs built in the loop in AddCryptStuff.
        /// </summary>
        string candlesProps       = "Library/Props/Candles/";
        /// <summary>
        /// Read only by the two fountain entries in AddCenterpieces.
        /// </summary>
        string fountainProps      = "Library/Props/Fountains/";
        /// <summary>
        /// Used for the angel and hooded statues, the four armor displays and the vase sculpture.
        /// </summary>
        string statueProps        = "Library/Props/Statues/";
        /// <summary>
        /// Read only by AddDecorStuff for the four plants.
        /// </summary>
        string plantProps         = "Library/Props/Plants/";
        /// <summary>
        /// Root for paintings, the curtain, the windows, the torch paintings, the flag and the
        /// treasure wall shelf; the torch paintings and most paintings sit in its Paintings
        /// subfolder.
        /// </summary>
        string wallCoverings      = "Library/WallCoverings/";
        /// <summary>
        /// A subfolder of wallCoverings that holds only the baseboard and moulding structure
        /// pieces.
        /// </summary>
        string wallStructure      = "Library/WallCoverings/Trimwork/";
        /// <summary>
        /// Root for every rug prefab in AddRugs.
        /// </summary>
        string floorCoverings     = "Library/Carpet/";
        /// <summary>
        /// A subfolder of floorCoverings; its paintings are registered under the key rug with a
        /// Prop type, separate from the wall paintings of the same names under wallCoverings.
        /// </summary>
        string floorCoveringsPaintings = "Library/Carpet/Paintings/";
        /// <summary>
        /// The only prefix outside the Library root; used for the two lamps and the lantern in
        /// AddTavernyThings.
        /// </summary>
        string dependencies       = "Dependencies For Prefabs/Other/";
        /// <summary>
        /// Used for the food shelf, the three crates, the food presets, the saucepan and the
        /// crate-and-wine stack.
        /// </summary>
        string foodProps          = "Library/Props/Food & Dishes/";
        /// <summary>
        /// Read only by AddDoors for the nine Door prefabs.
        /// </summary>
        string doors              = "Library/Doors/";
        /// <summary>
        /// Supplies the single brick and the three brick piles.
        /// </summary>
        string rockProps          = "Library/Props/Rocks/";
        /// <summary>
        /// Supplies the anvil, saw and hammer in AddGenericWorkroomThings.
        /// </summary>
        string toolProps          = "Library/Props/Tools/";
        /// <summary>
        /// Holds the floor and wall spider-web prefabs used at the end of AddCryptStuff.
        /// </summary>
        string stainsPath         = "Library/Stains/";

        /// <summary>
        /// Three orderings matter here: name must be set before NewRandom reads it, random must be
        /// set before the first Cupboard or AutoFillableRF is built, and AddDoors hands this to
        /// SouthDoor while most entries have not yet been added.
        /// </summary>
        public DungeonRaceHuman()
        {
            // The same string is passed to utility.NewRandom just below, so renaming the race also
            // changes the argument that builds the shared generator.
            name   = "Human";
            type   = DungeonRaceType.Human;

            // Must stay ahead of the first Add: the bookcase Cupboard and the wardrobe
            // AutoFillableRF objects read the field when they are constructed, and before this
            // assignment it holds the default null.
            random = utility.NewRandom(name);

            // Uses a literal path instead of a prefix field. The object initializer sets container
            // to "doors" after the constructor returns, and the single tag is light; the shrine
            // bowl also carries a light tag but has a different feature type.
            Add("torch", new RoomFeatureDungeon("Library/Torch1", RoomFeatureType.WallProp){container = "doors"},
                new[] {"light"});

            // The Cupboard is the only type in this class that takes random before its path. The
            // bookcase key is reused many times in AddLibraryStuff, so several unrelated objects
            // sit under one key.
            Add("bookcase", new Cupboard(random, libraryProps + "Cupboard_01")
                                {lootChance = 50}, new[] { "storage" });
            // Three AutoFillableRF cabinets with identical settings, againstWall, lootChance 30
            // and trapChance 10, that differ only in the suffix _01, _02 or _03 of the prefab
            // name.
            Add("wardrobe", new AutoFillableRF(random,"Library/Props/Cabinet_01", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30, trapChance = 10},
                new[] { "closet", "clickable" });
            Add("wardrobe", new AutoFillableRF(random,"Library/Props/Cabinet_02", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30, trapChance = 10},
                new[] { "closet", "clickable" });
            Add("wardrobe", new AutoFillableRF(random,"Library/Props/Cabinet_03", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30, trapChance = 10},
                new[] { "closet", "clickable" });
            // A fourth wardrobe built as a plain RoomFeatureDungeon with the same numbers as the
            // three cabinets, and the only one of the four that carries the quest-item tag.
            Add("wardrobe",new RoomFeatureDungeon("Library/Props/wardrobe01", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30, trapChance = 10},
                new []{"closet", "clickable", "quest-item"});
            // Passes no tags, so it goes through the Add overload that takes only a key and a
            // feature; the study's globe entries use the same key but carry bookshelf tags.
            Add("globe",new RoomFeatureDungeon(libraryProps + "Globe", RoomFeatureType.Prop));
            // Barrel1 here is tagged storage; AddTavernyThings builds Barrel1 again as a separate
            // object tagged upright, so one prefab appears under two tag sets.
            Add("barrel",
                new RoomFeatureDungeon(libraryProps + "Barrel1", RoomFeatureType.Prop) {lootChance = 30},
                new[] {"storage", "clickable"});
            Add("barrel",
                new RoomFeatureDungeon(libraryProps + "Barrel2", RoomFeatureType.Prop) {lootChance = 30},
                new[] { "storage", "clickable"});
            // Set against the wall but given no lootChance, unlike the barrels around it, even
            // though it shares their storage and clickable tags.
            Add("sack",
                new RoomFeatureDungeon(libraryProps + "Sack", RoomFeatureType.Prop) {againstWall = true},
                new[] { "storage", "clickable" });
            // Each of the five chest prefabs is added twice: first free-standing, and again with
            // againstWall set and an extra wallchest tag. All ten carry lootChance 90 and
            // trapChance 30; 90 is the highest lootChance value set anywhere in this class.
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest01_Black", RoomFeatureType.Prop)
                    {lootChance = 90, trapChance = 30}, new[] {"storage", "clickable", "quest-item"});
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest01_Blue", RoomFeatureType.Prop)
                    {lootChance = 90, trapChance = 30}, new[] { "storage", "clickable", "quest-item" });
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest02_Black", RoomFeatureType.Prop)
                    { lootChance = 90, trapChance = 30 }, new[] { "storage", "clickable", "quest-item" });
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest02_Blue", RoomFeatureType.Prop)
                    {lootChance = 90, trapChance = 30}, new[] { "storage", "clickable", "quest-item" });
            // The closed treasure chest is the only free-standing chest that also carries the
            // treasure tag, the tag shared with the treasure wall shelf.
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "treasure_chest_closed", RoomFeatureType.Prop)
                    {lootChance = 90, trapChance = 30}, new[] {"storage", "treasure", "clickable", "quest-item" });
            // The second pass starts here. Each of these five entries is a new object built from
            // the same prefab as its free-standing twin, so changing one twin's settings does not
            // affect the other.
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest01_Black", RoomFeatureType.Prop)
                    {lootChance = 90, trapChance = 30, againstWall = true}, new[] {"wallchest", "storage", "clickable", "quest-item"});
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest01_Blue", RoomFeatureType.Prop)
                    { lootChance = 90, trapChance = 30, againstWall = true }, new[] { "wallchest", "storage", "clickable", "quest-item" });
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest02_Black", RoomFeatureType.Prop)
                    { lootChance = 90, trapChance = 30, againstWall = true }, new[] { "wallchest", "storage", "clickable", "quest-item" });
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "Chest02_Blue", RoomFeatureType.Prop)
                    { lootChance = 90, trapChance = 30, againstWall = true }, new[] { "wallchest", "storage", "clickable", "quest-item" });
            Add("chest",
                new RoomFeatureDungeon(libraryProps + "treasure_chest_closed", RoomFeatureType.Prop)
                    {lootChance = 90, trapChance = 30, againstWall = true}, new[] {"wallchest", "storage", "treasure", "clickable", "quest-item"});
            // A WallProp taken from wallCoverings rather than a prop folder. Its only tag,
            // treasure, is the same one carried by the treasure chests.
            Add("shelf", new AutoFillableRF(random,
                        wallCoverings + "WallShelf_TreasureChest", RoomFeatureType.WallProp),
                new[] { "treasure" });
            // Two card-table entries: an AutoFillableRF card table tagged card-table, and a
            // ready-made RoundTableCards prefab tagged card-game, both clickable quest items.
            Add("table", new AutoFillableRF(random,tableProps + "CardTable", RoomFeatureType.Prop),
                new []{"card-table", "clickable", "quest-item"});
            Add("table",new RoomFeatureDungeon(tableToppings + "RoundTableCards", RoomFeatureType.Prop), new []{"card-game", "clickable", "quest-item"});
            // Four jug prefabs, all with lootChance 30 and storage tags. AddTombStuff builds
            // Jug_02 and Jugs_Preset_01 variants again with burial tags and no lootChance.
            Add("jar",
                new RoomFeatureDungeon(libraryProps + "Jug_01", RoomFeatureType.Prop)
                    {lootChance = 30}, new[] { "storage", "clickable" });
            Add("jar",
                new RoomFeatureDungeon(libraryProps + "Jug_02", RoomFeatureType.Prop)
                    {lootChance = 30}, new[] { "storage", "clickable" });
            Add("jar",
                new RoomFeatureDungeon(libraryProps + "Jug_03", RoomFeatureType.Prop)
                    {lootChance = 30}, new[] { "storage", "clickable" });
            Add("jar",
                new RoomFeatureDungeon(libraryProps + "Jugs_Preset_01", RoomFeatureType.Prop)
                    {lootChance = 30}, new[] { "storage", "clickable" });
            // lootChance 10, and the only bucket tagged cooking as well as storage.
            Add("bucket", new RoomFeatureDungeon(libraryProps + "Bucket1", RoomFeatureType.Prop){lootChance = 10}, new []{"storage", "cooking", "clickable"});
            // lootChance 5 ties with the dirt piles for the lowest non-zero lootChance in the
            // class, apart from the bookcases at 10 and below.
            Add("washbasin", new AutoFillableRF(random,libraryProps + "Washbasin", RoomFeatureType.Prop)
                                 {againstWall = true, lootChance = 5},
                new []{"washing", "clickable"});
            // Bench_01 is taken from chairProps here and tagged seating, big and table-bench. The
            // pew entry a few lines down uses libraryProps + "Bench_01", a different folder with
            // the same asset name.
            Add("bench", new RoomFeatureDungeon(chairProps + "Bench_01", RoomFeatureType.Prop),
                new[] {"seating", "big", "table-bench", "clickable"});
            // AutoFillableRF, set against the wall; its wooden and well tags pair it with the well
            // entries in AddCenterpieces.
            Add("bench", new AutoFillableRF(random,chairProps + "Bench_Wooden_Well", RoomFeatureType.Prop)
                                 {againstWall = true},
                new []{"wooden", "well", "clickable"});
            // Chair_01 and Chair_02 are tagged seating here. AddTavernyThings builds them again
            // tagged wooden, and AddGeneralStorageThings adds Chair_02 a third time under the key
            // workbench chair.
            Add("chair", new RoomFeatureDungeon(chairProps + "Chair_01", RoomFeatureType.Prop),
                new[] {"seating", "clickable"});
            Add("chair", new RoomFeatureDungeon(chairProps + "Chair_02", RoomFeatureType.Prop),
                new[] {"seating", "clickable"});
            // The only entry in this class whose feature type is RoomFeatureType.Light; the
            // candles, chandeliers and torch elsewhere use Prop or WallProp.
            Add("bowl", new RoomFeatureDungeon(lightingProps + "ShrineBowl", RoomFeatureType.Light),
                new []{"light", "shrine-bowl", "clickable"});
            // Registered with no tags and no initializer settings.
            Add("cube", new RoomFeatureDungeon(libraryProps + "Cube", RoomFeatureType.Prop));
            // Same asset name as the Bench_01 seating entry but from libraryProps, and tagged pew
            // instead.
            Add("bench",new RoomFeatureDungeon(libraryProps + "Bench_01", RoomFeatureType.Prop), new []{"pew", "clickable"});
            // HostageRF takes only a path and no RoomFeatureType argument; the extra parentheses
            // around the concatenation change nothing.
            Add("hostage", new HostageRF((tempAssets + "Hostage")));
            // Set against the wall, with the single tag "ulong" that the long banners and long
            // rugs also carry.
            Add("ladder", new RoomFeatureDungeon(libraryProps + "LongLadder", RoomFeatureType.Prop){ againstWall = true }, new []{"ulong"});
            // Four staffs: blue and red, each in a lit and an unlit form. Only the unlit two carry
            // the extra unlit tag.
            Add("staff", new RoomFeatureDungeon(weaponProps + "Staff_Blue", RoomFeatureType.Prop), new[]{"weapon"});
            Add("staff", new RoomFeatureDungeon(weaponProps + "Staff_Red", RoomFeatureType.Prop), new[]{"weapon"});
            Add("staff", new RoomFeatureDungeon(weaponProps + "Staff_Blue_Unlit", RoomFeatureType.Prop),
                new[]{"weapon", "unlit"});
            Add("staff", new RoomFeatureDungeon(weaponProps + "Staff_Red_Unlit", RoomFeatureType.Prop), 
                new[]{"weapon", "unlit"});

            // The helpers run in this fixed order and each consists only of constructing features
            // and passing them to Add, so the sequence decides the order in which entries reach
            // Add. AddDoors comes first, which is when SouthDoor receives this.
            AddDoors();
            AddLighting();
            AddStudyStuff();
            AddLibraryStuff();
            AddAlchemyStuff();
            AddCryptStuff();
            AddTombStuff();
            AddBurialChamberStuff();
            AddFancyBedroomStuff();
            AddFoodStuff();
            AddDecorStuff();
            AddCenterpieces();
            AddRugs();
            AddGeneralStorageThings();
            AddGenericWorkroomThings();
            AddTavernyThings();
            AddKitchenyThings();
            AddWallDecorations();

            // Stairway objects use the Door feature type. Down and up are told apart only by the
            // prefab name and a multi-word tag, "stairway down" or "stairway up".
            Add("stairway", new Stairway(stairsProps + "Stairway_Down", RoomFeatureType.Door), new[] { "stairway down" });
            Add("stairway", new Stairway(stairsProps + "Stairway_Up", RoomFeatureType.Door), new[] { "stairway up" });
            // A plain ReservedColumn prop with isChimney set and the tag "stairway up reserved",
            // added under the same stairway key as the two real stairways.
            Add("stairway", new RoomFeatureDungeon(stairsProps + "ReservedColumn", RoomFeatureType.Prop)
                                {isChimney = true}, new[] { "stairway up reserved" });
            // Grate_01 is a WallProp here; AddCryptStuff adds Grate_02 under the same drain key as
            // a centered floor Prop.
            Add("drain",new RoomFeatureDungeon("Library/Drain/Grate_01", RoomFeatureType.WallProp));
            // Lever and LeverTrap are built with no arguments. They are tagged through the
            // single-string Add overload, real for the lever and fake for the trap.
            Add("lever", new Lever(), "real");
            Add("lever", new LeverTrap(), "fake");

            // Sixty-four wall materials follow. They pass a bare material name with no folder
            // prefix and use the WallMaterial type. This first run uses the single-string overload
            // with one quality word, fine or poor.
            Add("wall material", new RoomFeatureDungeon("Brick1", RoomFeatureType.WallMaterial), "fine");
            Add("wall material", new RoomFeatureDungeon("Brick2", RoomFeatureType.WallMaterial), "fine");
            Add("wall material", new RoomFeatureDungeon("BrickRoughCoolGray", RoomFeatureType.WallMaterial), "fine");
            Add("wall material", new RoomFeatureDungeon("BrickRoughWarmGray", RoomFeatureType.WallMaterial), "fine");
            Add("wall material", new RoomFeatureDungeon("Dirt1", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Dirt2", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Dirt4", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Dirt5", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Dirt6", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Dirt7", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Dirt8", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("DirtBone", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("FlagstoneBlue", RoomFeatureType.WallMaterial), "fine");
            Add("wall material", new RoomFeatureDungeon("FlagstoneGreen", RoomFeatureType.WallMaterial), "fine");
            Add("wall material", new RoomFeatureDungeon("lava", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Rock1", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Rock2", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Rock3", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Rock4", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("RockLayer", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Sand1", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Sand2", RoomFeatureType.WallMaterial), "poor");
            Add("wall material", new RoomFeatureDungeon("Sand3", RoomFeatureType.WallMaterial), "poor");
            // From StoneBlack on, each wall material gets an array: a quality word, fine, poor or
            // the new ornate, plus a family tag, stone here.
            Add("wall material", new RoomFeatureDungeon("StoneBlack", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneMoss", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StonePattern1", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StonePattern1_COLOR", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StonePattern2", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StonePaving", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneRough1", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneRough2", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneRough3", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneRound", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneRoundYellow", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneRoundYellowFade", RoomFeatureType.WallMaterial), new []{ "ornate", "stone" });
            Add("wall material", new RoomFeatureDungeon("StoneSquare1", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneSquare2", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneSquare3", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneSquare4", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneSquareCracked", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneSquareCrackedCeiling", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile1", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile2", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile3", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile4", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile5", RoomFeatureType.WallMaterial), new [] { "poor", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile6", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile7", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile8", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile9", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile10", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTile11", RoomFeatureType.WallMaterial), new [] { "fine", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTileDiamond1", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            Add("wall material", new RoomFeatureDungeon("StoneTileDiamond2", RoomFeatureType.WallMaterial), new [] { "ornate", "stone"});
            // The last ten wall materials carry the wood family tag. All plank variants are fine;
            // WoodTile is the only poor one.
            Add("wall material", new RoomFeatureDungeon("WoodPlank1", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlank2", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlank3", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlank4", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlank5", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlankAsh", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlankDark", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlankLong", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodPlankRaw", RoomFeatureType.WallMaterial), new []{ "fine", "wood" });
            Add("wall material", new RoomFeatureDungeon("WoodTile", RoomFeatureType.WallMaterial), new []{ "poor", "wood" });

            // The only ceiling material. It reuses the StoneSquareCrackedCeiling name that is also
            // a poor wall material, and it carries all three quality words, so it matches fine,
            // poor and ornate alike.
            Add("ceiling material", new RoomFeatureDungeon("StoneSquareCrackedCeiling", RoomFeatureType.CeilingMaterial), new []{ "poor", "fine", "ornate" } );

            // wallcoverings
            Add("painting", new WallObject(wallCoverings + "Painting1", RoomFeatureType.WallProp){isPhantom = true},
                new []{"wall ornate", "clickable"});
            // The first three paintings sit directly in wallCoverings. Every painting is a
            // WallObject with isPhantom set and the tags wall ornate and clickable.
            Add("painting", new WallObject(wallCoverings + "Painting2", RoomFeatureType.WallProp){isPhantom = true},
                new []{"wall ornate", "clickable"});
            Add("painting", new WallObject(wallCoverings + "Painting3", RoomFeatureType.WallProp){isPhantom = true},
                new []{"wall ornate", "clickable"});
            // The paintings in the Paintings subfolder come in groups: fifteen abstract, three
            // illustration, sixteen landscape, seven portrait and two skull.
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting1", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting2", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting3", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting4", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting5", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting6", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting7", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting8", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting9", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting10", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting11", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting12", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting13", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting14", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/AbstractPainting15", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/IllustrationPainting1", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/IllustrationPainting2", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/IllustrationPainting3", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting1", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting2", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting3", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting4", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting5", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting6", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting7", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting8", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting9", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting10", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting11", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting12", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting13", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting14", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting15", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting16", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting1", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting2", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting3", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting4", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting5", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting6", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting7", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/SkullPainting1", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/SkullPainting2", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "clickable" });

            // Seven large variants, LandscapePainting 10, 11, 13 and 16 and PortraitPainting 1, 6
            // and 7. Each has the suffix _Huge and the extra tag huge on top of the usual two.
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting10_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting11_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting13_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/LandscapePainting16_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting1_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting6_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            Add("painting", new WallObject(wallCoverings + "Paintings/PortraitPainting7_Huge", RoomFeatureType.WallProp){isPhantom = true},
                new[] { "wall ornate", "huge", "clickable" });
            
            // BannerRF takes a material path under Materials rather than a prefab path. Five
            // materials each appear twice: first with true and the tag "ulong", then with false
            // and the tag short.
            Add("banner", new BannerRF("Materials/Banner_Red", true), new []{"red banner", "ulong", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_BlueGold", true), new []{"blue gold banner", "ulong", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_BlueSilver", true), new []{"blue silver banner", "ulong", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_Green", true), new []{"green banner", "ulong", "clickable"});
            // Same settings as the other true banners; only the order of its tags differs, with
            // "ulong" first.
            Add("banner", new BannerRF("Materials/Banner_Purple", true), new []{"ulong", "purple banner", "clickable"});
            // The false half of the banner pairs begins here, matching the five materials above
            // one for one.
            Add("banner", new BannerRF("Materials/Banner_Red", false), new []{"red banner", "short", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_BlueGold", false), new []{"blue gold banner", "short", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_BlueSilver", false), new []{"blue silver banner", "short", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_Green", false), new []{"green banner", "short", "clickable"});
            Add("banner", new BannerRF("Materials/Banner_Purple", false), new []{"purple banner", "short", "clickable"});
            
            // Unlike the paintings, the curtain WallObject has no isPhantom setting, and it is
            // tagged wall curtain instead of wall ornate.
            Add("curtain", new WallObject(wallCoverings + "Curtain", RoomFeatureType.WallProp),
                new[] { "wall curtain", "clickable" });            
            // Six windows, all WallObjects with freezeRotationZ set. This first plain Window is
            // tagged only small; the rest carry a window tag plus stone and a size word, small or
            // tall.
            Add("window", new WallObject(wallCoverings + "Window", RoomFeatureType.WallProp)
                              {freezeRotationZ = true}, new[]{ "small" });
            Add("window", new WallObject(wallCoverings + "Window_Stone", RoomFeatureType.WallProp)
                              {freezeRotationZ = true}, new[]{ "stone", "small", "window" });
            Add("window", new WallObject(wallCoverings + "Window_Stone_Tall", RoomFeatureType.WallProp)
                              {freezeRotationZ = true}, new[]{ "stone", "tall", "window" });
            Add("window", new WallObject(wallCoverings + "Window_Stone_ExtraTall", RoomFeatureType.WallProp)
                              {freezeRotationZ = true}, new[]{ "stone", "tall", "window" });
            Add("window", new WallObject(wallCoverings + "WindowTall", RoomFeatureType.WallProp)
                              {freezeRotationZ = true}, new[]{ "tall", "window" });
            Add("window", new WallObject(wallCoverings + "WindowTallSkinny", RoomFeatureType.WallProp)
                              {freezeRotationZ = true}, new[]{ "tall", "window" });
            // Baseboard and moulding come from the Trimwork subfolder, use the Structure type and
            // take no tags.
            Add("baseboard", new RoomFeatureDungeon(wallStructure + "Baseboard", RoomFeatureType.Structure));
            Add("moulding", new RoomFeatureDungeon(wallStructure + "Moulding", RoomFeatureType.Structure));
            // A Structure-typed column tagged modular-column and modular; the ruined columns after
            // it are plain Props.
            Add("column", new RoomFeatureDungeon("Library/Columns/ModularColumn", RoomFeatureType.Structure),
                new []{ "modular-column", "modular" });
            // Six ruined pieces: three damaged columns and three damaged arch corners. The corners
            // add a corner tag to the shared damaged, column and pillar tags.
            Add("ruined column", new RoomFeatureDungeon("Library/Columns/Damaged_Column_01", RoomFeatureType.Prop),
                new []{ "damaged", "column", "pillar" });
            Add("ruined column", new RoomFeatureDungeon("Library/Columns/Damaged_Column_02", RoomFeatureType.Prop),
                new []{ "damaged", "column", "pillar" });
            Add("ruined column", new RoomFeatureDungeon("Library/Columns/Damaged_Column_03", RoomFeatureType.Prop),
                new []{ "damaged", "column", "pillar" });
            Add("ruined column", new RoomFeatureDungeon("Library/Columns/Damaged_Arch_Alley_Corner_01", RoomFeatureType.Prop),
                new []{ "damaged", "column", "pillar", "corner" });
            Add("ruined column", new RoomFeatureDungeon("Library/Columns/Damaged_Arch_Alley_Corner_02", RoomFeatureType.Prop),
                new []{ "damaged", "column", "pillar", "corner" });
            Add("ruined column", new RoomFeatureDungeon("Library/Columns/Damaged_Arch_Alley_Corner_03", RoomFeatureType.Prop),
                new []{ "damaged", "column", "pillar", "corner" });
            // Structure-typed like the baseboard, but its prefab comes from tempAssets rather than
            // the Trimwork folder.
            Add("crossbeam", new RoomFeatureDungeon(tempAssets + "Cross_Beam", RoomFeatureType.Structure));
            // Both chandeliers are Props, not Light features. They are told apart by the two-word
            // tags regular chandelier and large chandelier.
            Add("chandelier",new RoomFeatureDungeon(lightingProps + "Chandelier_Small_Lit", RoomFeatureType.Prop),
                new[]{ "regular chandelier" });
            Add("chandelier", new RoomFeatureDungeon(lightingProps + "Chandelier_Large_Lit", RoomFeatureType.Prop),
                new[]{ "large chandelier" });
            // TeleportPad takes only a path. The small pad adds a mini tag to the shared
            // teleporter tag.
            Add("teleport pad", new TeleportPad(libraryProps + "Teleporter_01"), new [] { "teleporter" });
            Add("teleport pad", new TeleportPad(libraryProps + "Teleporter_mini"), new [] { "teleporter", "mini" });

        }

        /// <summary>
        /// Adds tavern tables, lights, barrels, the bar, stools, wine racks, a booth and wooden
        /// chairs. It reuses several prefabs also registered in the constructor, under different
        /// tags.
        /// </summary>
        private void AddTavernyThings()
        {
            // cardinalAngles is the static list declared at the bottom of the class; a static
            // initializer has run before instance code reads it, so its position in the source
            // does not matter.
            Add("table", new AutoFillableRF(random,tableProps + "Tavern_Table", RoomFeatureType.Prop)
                             {allowedRotationAngles = cardinalAngles},
                new[] { "tavern", "clickable" });
            // Tagged drinking, the same tag as the cup in AddFoodStuff.
            Add("mug", new RoomFeatureDungeon(tempAssets + "Mug", RoomFeatureType.Prop), new []{"drinking"});
            // The two lamps and the lantern come from the Dependencies folder and are tagged light
            // like the torch.
            Add("lamp", new RoomFeatureDungeon(dependencies + "Lamp_01", RoomFeatureType.Prop), new []{"light"});
            Add("lamp", new RoomFeatureDungeon(dependencies + "Lamp_02", RoomFeatureType.Prop), new []{"light"});
            Add("lantern", new RoomFeatureDungeon(dependencies + "Lantern_01", RoomFeatureType.Prop), new []{"light"});
            // An AutoFillableRF barrel table that carries both barrel-table and tavern tags.
            Add("table", new AutoFillableRF(random,tableProps + "Table_Barrel", RoomFeatureType.Prop),
                new []{"barrel-table", "tavern", "clickable"});
            // Barrel1 again, now as a separate object tagged upright, next to a Barrel2_Upright
            // variant; both keep lootChance 30.
            Add("barrel", new RoomFeatureDungeon(libraryProps + "Barrel1", RoomFeatureType.Prop){lootChance = 30}, new []{"upright", "clickable"});
            Add("barrel", new RoomFeatureDungeon(libraryProps + "Barrel2_Upright", RoomFeatureType.Prop){lootChance = 30}, new []{"upright", "clickable"});
            // The barrel stack is set against the wall but, unlike the two upright barrels, gets
            // no lootChance.
            Add("barrel",new RoomFeatureDungeon(libraryProps + "BarrelStack", RoomFeatureType.Prop){againstWall = true}, new []{"barrel-stack", "clickable"});
            // The round table is the only tavern table that also carries a plain table tag.
            Add("table", new AutoFillableRF(random,tableProps + "Round_Table_01", RoomFeatureType.Prop),
                new []{"table", "tavern", "round-table", "clickable"});
            // Allows 0, 90 and 270 but leaves out 180, unlike the tables that use cardinalAngles.
            Add("bar", new AutoFillableRF(random,libraryProps + "Tavern_Bar", RoomFeatureType.Prop)
                           {allowedRotationAngles = new List<float>{0f, 90f, 270f}},
                new []{"tavern", "clickable"});
            Add("stool", new RoomFeatureDungeon(chairProps + "Bar_Stool", RoomFeatureType.Prop), new []{"wooden", "clickable"});
            // Three wine racks with the same settings. Wine_Rack appears twice, once as an
            // AutoFillableRF and once as a plain RoomFeatureDungeon, and there is a double rack.
            Add("wine rack",new AutoFillableRF(random,libraryProps + "Wine_Rack", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"wine", "clickable"});
            Add("wine rack",new RoomFeatureDungeon(libraryProps + "Wine_Rack", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"wine", "clickable"});
            Add("wine rack",new AutoFillableRF(random,libraryProps + "Wine_Rack_Double", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"wine", "clickable"});
            // An AutoFillableRF booth set against the wall, with no tags.
            Add("booth", new AutoFillableRF(random,libraryProps + "Booth", RoomFeatureType.Prop){againstWall = true});
            // Chair_01 and Chair_02 again, now tagged wooden; Chair_01_Alt appears only here.
            Add("chair", new RoomFeatureDungeon(chairProps + "Chair_01", RoomFeatureType.Prop), new []{"wooden", "clickable"});
            Add("chair", new RoomFeatureDungeon(chairProps + "Chair_02", RoomFeatureType.Prop), new []{"wooden", "clickable"});
            Add("chair", new RoomFeatureDungeon(chairProps + "Chair_01_Alt", RoomFeatureType.Prop), new []{"wooden", "clickable"});
            
        }
        /// <summary>
        /// Adds kitchen shelving, fireplaces, a kitchen table, stacking barrels and crates, cooking
        /// vessels, food crates and food presets.
        /// </summary>
        private void AddKitchenyThings()
        {
            // Shares the shelf key with the treasure wall shelf from the constructor but is tagged
            // cooking.
            Add("shelf", new RoomFeatureDungeon(foodProps + "WallShelfFood", RoomFeatureType.WallProp),
                new []{"cooking"});
            // Two large fireplaces, plain and _Alt. Both are set against the wall with isChimney,
            // the flag also set on the other fireplaces, the tall bookcases and the grand
            // staircase.
            Add("fireplace",new AutoFillableRF(random,libraryProps + "LargeFireplace", RoomFeatureType.Prop)
                                {againstWall = true, isChimney = true}, new []{"large"});
            Add("fireplace",new AutoFillableRF(random,libraryProps + "LargeFireplace_Alt", RoomFeatureType.Prop)
                                {againstWall = true, isChimney = true}, new []{"large"});
            // Receives the same cardinalAngles list object as the tavern table.
            Add("table", new AutoFillableRF(random,tableProps + "Kitchen_Table", RoomFeatureType.Prop)
                             {allowedRotationAngles = cardinalAngles},
                new []{"kitchen"});
            // Four stacking pieces: barrels and crates, each in a base form and an -up form. Each
            // tag repeats its prefab name, and all four are set against the wall with lootChance
            // 30.
            Add("barrel",new AutoFillableRF(random,libraryProps + "barrel-stacking", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"barrel-stacking", "clickable"});
            Add("barrel",new AutoFillableRF(random,libraryProps + "barrel-stacking-up", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"barrel-stacking-up", "clickable"});
            Add("crate",new AutoFillableRF(random,libraryProps + "crate-stacking", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"crate-stacking", "clickable"});
            Add("crate",new AutoFillableRF(random,libraryProps + "crate-stacking-up", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"crate-stacking-up", "clickable"});
            // Two hanging pots with isPhantom and lootChance 10, tagged hanging-pot.
            Add("pot",new RoomFeatureDungeon(libraryProps + "HangingPot1", RoomFeatureType.Prop)
                              {isPhantom = true, lootChance = 10}, new []{"hanging-pot", "clickable"});
            Add("pot",new RoomFeatureDungeon(libraryProps + "HangingPot2", RoomFeatureType.Prop)
                              {isPhantom = true, lootChance = 10}, new []{"hanging-pot", "clickable"});
            // Cauldron and saucepan are both tagged cooking; the pan comes from foodProps, not
            // libraryProps.
            Add("cauldron",new RoomFeatureDungeon(libraryProps + "cauldron", RoomFeatureType.Prop),
                new []{"cooking", "clickable"});
            Add("pan", new RoomFeatureDungeon(foodProps + "TFYK_saucepan", RoomFeatureType.Prop), new [] {"cooking", "clickable"});
            // lootChance 50 matches the bookcase Cupboard and the desks.
            Add("cupboard", new RoomFeatureDungeon(libraryProps + "Cupboard_Preset_09", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 50}, new []{"cooking", "clickable"});
            // Three crates, each under its own key, all lootChance 30. The wine crate is tagged
            // wine, the other two food.
            Add("wine crate",new RoomFeatureDungeon(foodProps + "WineCrate", RoomFeatureType.Prop)
                                 {lootChance = 30}, new []{"wine", "crate", "clickable"});
            Add("food crate",new RoomFeatureDungeon(foodProps + "DaikonCrate", RoomFeatureType.Prop)
                                 {lootChance = 30}, new []{"food", "crate", "clickable"});
            Add("pepper crate",new RoomFeatureDungeon(foodProps + "SweetPepperCrate", RoomFeatureType.Prop)
                                   {lootChance = 30}, new []{"food", "crate", "clickable"});
            // Most food entries come from the Presets subfolder; tomato is the exception. The two
            // bread-roll presets share a key and tags.
            Add("bread", new RoomFeatureDungeon(foodProps + "Presets/Bread_Preset", RoomFeatureType.Prop), new []{"food", "clickable"});
            Add("chicken legs",new RoomFeatureDungeon(foodProps + "Presets/Drumsticks_Preset", RoomFeatureType.Prop), new []{"chicken-legs", "food", "clickable"});
            Add("mushrooms", new RoomFeatureDungeon(foodProps + "Presets/Mushroom_Preset", RoomFeatureType.Prop), new []{"food", "clickable"});
            Add("tomato",new RoomFeatureDungeon(foodProps + "tomato", RoomFeatureType.Prop), new []{"food", "clickable"});
            Add("bread rolls",new RoomFeatureDungeon(foodProps + "Presets/Rolls_Preset", RoomFeatureType.Prop), new []{"bread-rolls", "food", "clickable"});
            Add("bread rolls",new RoomFeatureDungeon(foodProps + "Presets/Rolls_Preset2", RoomFeatureType.Prop), new []{"bread-rolls", "food", "clickable"});
            Add("plate-stack",new RoomFeatureDungeon(foodProps + "Presets/StackOfPlates", RoomFeatureType.Prop), new []{"food", "clickable"});
        }
        /// <summary>
        /// Adds weapons, paper, shelves, cupboards, crates, stacks, bricks and jug and potion
        /// collections. Most entries carry lootChance 30.
        /// </summary>
        private void AddGeneralStorageThings()
        {
            // Sword, dagger and two-handed axe are single weapon props tagged weapon, like the
            // staffs in the constructor.
            Add("sword", new RoomFeatureDungeon(weaponProps + "Sword", RoomFeatureType.Prop), new []{"weapon"});
            Add("dagger", new RoomFeatureDungeon(weaponProps + "Dagger", RoomFeatureType.Prop), new []{"weapon"});
            Add("axe", new RoomFeatureDungeon(weaponProps + "twoHandedAxe", RoomFeatureType.Prop), new []{"weapon"});
            // Uses "paperStack" in lower camel case; AddGenericWorkroomThings registers
            // "PaperStack" and "PaperStack1" under the same key with the same tag.
            Add("paper stack", new RoomFeatureDungeon(bookProps + "paperStack", RoomFeatureType.Prop), new []{"paper"});
            Add("paper collection", new RoomFeatureDungeon(bookProps + "PaperCollection", RoomFeatureType.Prop), new []{"paper"});
            // The third registration of Chair_02, here under its own key with chair and wooden
            // tags.
            Add("workbench chair", new RoomFeatureDungeon(chairProps + "Chair_02", RoomFeatureType.Prop), new []{"chair", "wooden"});
            // Three weapon piles share the tag weapon pile; none sets lootChance.
            Add("sword pile", new RoomFeatureDungeon(weaponProps + "SwordPile1", RoomFeatureType.Prop), new []{"weapon pile"});
            Add("axe pile", new RoomFeatureDungeon(weaponProps + "axePile", RoomFeatureType.Prop), new []{"weapon pile"});
            Add("dagger pile",new RoomFeatureDungeon(weaponProps + "DaggerPile", RoomFeatureType.Prop),
                new []{"weapon pile"});
            // An AutoFillableRF set against the wall, with no tags.
            Add("workbench", new AutoFillableRF(random,tableProps + "workBench", RoomFeatureType.Prop)
                                 {againstWall = true});
            // Three Bottom shelf prefabs share the tag stackable shelf; their full-height
            // counterparts just below share big shelf. All six are set against the wall with
            // lootChance 30.
            Add("weapon shelf stackable", new AutoFillableRF(random,libraryProps + "BottomWeaponShelf", RoomFeatureType.Prop)
                                              {againstWall = true, lootChance = 30},
                new []{"stackable shelf"});
            Add("brick shelf stackable",new AutoFillableRF(random,libraryProps + "BottomBrickShelf", RoomFeatureType.Prop)
                                            {againstWall = true, lootChance = 30},
                new []{"stackable shelf"});
            Add("jug shelf stackable",new AutoFillableRF(random,libraryProps + "BottomJarShelf", RoomFeatureType.Prop)
                                          {againstWall = true, lootChance = 30},
                new []{"stackable shelf"});
            Add("weapon shelf",new AutoFillableRF(random,libraryProps + "Shelf_02", RoomFeatureType.Prop)
                                   {againstWall = true, lootChance = 30}, new []{"big shelf"});
            Add("brick shelf",new AutoFillableRF(random,libraryProps + "BrickShelf", RoomFeatureType.Prop)
                                  {againstWall = true, lootChance = 30}, new []{"big shelf"});
            Add("jug shelf",new AutoFillableRF(random,libraryProps + "JarShelf", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30}, new []{"big shelf"});
            // Tagged cupboard, the same tag as the alchemy and book cupboards in
            // AddGenericWorkroomThings.
            Add("bottle cupboard",new AutoFillableRF(random,libraryProps + "bottleCupboard", RoomFeatureType.Prop)
                                      {againstWall = true, lootChance = 30}, new []{"cupboard"});
            // Set against the wall with lootChance 30 but no tags.
            Add("crate stack",new RoomFeatureDungeon(libraryProps + "WallCrateStack", RoomFeatureType.Prop)
                                  {againstWall = true, lootChance = 30});
            // Unlike the wall crate stack, this crate stack is an AutoFillableRF, stands free and
            // carries storage and wooden tags.
            Add("open crate stack",new AutoFillableRF(random,libraryProps + "CrateStack1", RoomFeatureType.Prop)
                                       {lootChance = 30}, new []{"storage", "wooden"});
            // An AutoFillableRF barrel variant tagged storage, with lootChance 30.
            Add("barrel weapon", new AutoFillableRF(random,libraryProps + "Barrel2_Weapon", RoomFeatureType.Prop)
                                     {lootChance = 30}, new []{"storage"});
            // lootChance 30 and no tags; the stone stack and single brick below follow the same
            // pattern.
            Add("wood stack", new RoomFeatureDungeon(libraryProps + "WoodPlankStack", RoomFeatureType.Prop)
                                  {lootChance = 30});
            Add("wood crate",new RoomFeatureDungeon(libraryProps + "Prop_Crate03", RoomFeatureType.Prop)
                                 {lootChance = 30}, new []{"storage", "wooden"});
            // The Buckets prefab has lootChance 30 here; AddGenericWorkroomThings adds it again as
            // bucket collection a with no lootChance.
            Add("buckets", new RoomFeatureDungeon(libraryProps + "Buckets", RoomFeatureType.Prop){lootChance = 30},
                new[]{"storage"});
            Add("stone stack", new RoomFeatureDungeon(libraryProps + "StoneStack", RoomFeatureType.Prop)
                                   {lootChance = 30});
            Add("brick", new RoomFeatureDungeon(rockProps + "Brick", RoomFeatureType.Prop)
                             {lootChance = 30});
            // Three brick piles with distinct keys. neat maps to BrickPile1, smalla to BrickPile2
            // and smallb to BrickPile3, all tagged brick pile.
            Add("brick pile neat",new RoomFeatureDungeon(rockProps + "BrickPile1", RoomFeatureType.Prop)
                                      {lootChance = 30}, new []{"brick pile"});
            Add("brick pile smalla",new RoomFeatureDungeon(rockProps + "BrickPile2", RoomFeatureType.Prop)
                                        {lootChance = 30}, new []{"brick pile"});
            Add("brick pile smallb",new RoomFeatureDungeon(rockProps + "BrickPile3", RoomFeatureType.Prop)
                                        {lootChance = 30}, new []{"brick pile"});
            // The keys a, b and c map to JugsCollection1, 2 and 3.
            Add("jug collection a",new RoomFeatureDungeon(libraryProps + "JugsCollection1", RoomFeatureType.Prop)
                                       {lootChance = 30}, new []{"jug collection"});
            Add("jug collection b",new RoomFeatureDungeon(libraryProps + "JugsCollection2", RoomFeatureType.Prop)
                                       {lootChance = 30}, new []{"jug collection"});
            Add("jug collection c",new RoomFeatureDungeon(libraryProps + "JugsCollection3", RoomFeatureType.Prop)
                                       {lootChance = 30}, new []{"jug collection"});
            // The five potion collections are offset by one: a uses potionCollection with no
            // number, and b to e use potionCollection1 to potionCollection4.
            Add("potion collection a",new RoomFeatureDungeon(alchemyProps + "potionCollection", RoomFeatureType.Prop)
                                          {lootChance = 30}, new []{"potion collection"});
            Add("potion collection b",new RoomFeatureDungeon(alchemyProps + "potionCollection1", RoomFeatureType.Prop)
                                          {lootChance = 30}, new []{"potion collection"});
            Add("potion collection c",new RoomFeatureDungeon(alchemyProps + "potionCollection2", RoomFeatureType.Prop)
                                          {lootChance = 30}, new []{"potion collection"});
            Add("potion collection d",new RoomFeatureDungeon(alchemyProps + "potionCollection3", RoomFeatureType.Prop)
                                          {lootChance = 30}, new []{"potion collection"});
            Add("potion collection e",new RoomFeatureDungeon(alchemyProps + "potionCollection4", RoomFeatureType.Prop)
                                          {lootChance = 30}, new []{"potion collection"});
            // The only WallProp in this method, tagged shelf, with lootChance 30.
            Add("potion shelf", new RoomFeatureDungeon(libraryProps + "WallShelfPotions", RoomFeatureType.WallProp)
                                    {lootChance = 30}, new []{"shelf"});
        }

        /// <summary>
        /// Adds workroom cupboards, crates, tools, stools, candles, tables, bucket collections, a
        /// forge fireplace and alchemy collections.
        /// </summary>
        private void AddGenericWorkroomThings()
        {
            // Both cupboards share the cupboard tag and lootChance 30. The alchemy one is an
            // AutoFillableRF, the book one a plain RoomFeatureDungeon.
            Add("alchemy cupboard", new AutoFillableRF(random,alchemyProps + "AlchemyCupboard", RoomFeatureType.Prop)
                                        {againstWall = true, lootChance = 30}, new []{"cupboard"});
            Add("book cupboard", new RoomFeatureDungeon(bookProps + "BookCupboard", RoomFeatureType.Prop)
                                 {againstWall = true, lootChance = 30}, new []{"cupboard"});
            // The crate-and-wine prefab comes from foodProps, is set against the wall and is
            // tagged crate.
            Add("wine crate stack", new RoomFeatureDungeon(foodProps + "CrateAndWine", RoomFeatureType.Prop)
                                        {againstWall = true, lootChance = 30}, new []{"crate"});
            // The WallSacks prefab is keyed grain stacks and tagged stacks.
            Add("grain stacks",new RoomFeatureDungeon(libraryProps + "WallSacks", RoomFeatureType.Prop)
                                   {againstWall = true, lootChance = 30}, new []{"stacks"});
            // lootChance 30 and no tags; the related weapon display is registered under the key
            // crest in AddWallDecorations.
            Add("weapon rack", new RoomFeatureDungeon(weaponProps + "WeaponRack", RoomFeatureType.Prop)
                                   {lootChance = 30});
            // The anvil has no tags; saw and hammer below share the tag tool.
            Add("anvil", new RoomFeatureDungeon(toolProps + "Anvil", RoomFeatureType.Prop));
            // Uses tableProps, which is the same folder as chairProps.
            Add("work stool",new RoomFeatureDungeon(tableProps + "Stool", RoomFeatureType.Prop), new []{ "stool" });
            // Candle_04 from candlesProps, a different folder and name from Candles_04 in
            // lightingProps.
            Add("work candle",new RoomFeatureDungeon(candlesProps + "Candle_04", RoomFeatureType.Prop), new []{ "candle" });
            Add("saw", new RoomFeatureDungeon(toolProps + "Saw", RoomFeatureType.Prop), new []{"tool"});
            Add("hammer", new RoomFeatureDungeon(toolProps + "Hammer01", RoomFeatureType.Prop), new []{"tool"});
            Add("paper stack", new RoomFeatureDungeon(bookProps + "PaperStack1", RoomFeatureType.Prop), new []{"paper"});
            Add("paper stack", new RoomFeatureDungeon(bookProps + "PaperStack", RoomFeatureType.Prop), new []{"paper"});
            // One of the few AutoFillableRF entries with centerItem set, with lootChance 30 and no
            // tags.
            Add("work table",new AutoFillableRF(random,tableProps + "WorkTable1", RoomFeatureType.Prop)
                                 {lootChance = 30, centerItem = true});
            // The same Jugs_Preset_01 prefab as the last storage jar in the constructor, but with
            // no tags and no lootChance.
            Add("jugs",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_01", RoomFeatureType.Prop) );
            // Buckets and Buckets1 share the tag bucket collection; neither sets lootChance.
            Add("bucket collection a", new RoomFeatureDungeon(libraryProps + "Buckets", RoomFeatureType.Prop),
                new []{"bucket collection"});
            Add("bucket collection b",new RoomFeatureDungeon(libraryProps + "Buckets1", RoomFeatureType.Prop),
                new []{"bucket collection"});
            // Set against the wall with isChimney like the fireplaces, and tagged light.
            Add("fireplace anvil", new RoomFeatureDungeon(libraryProps + "FireplaceAnvil", RoomFeatureType.Prop)
                                       {againstWall = true, isChimney = true}, new []{"light"});
            // Three alchemy collections from AlchemyCollection1 to 3, all with lootChance 30 and
            // the tag alchemy collection.
            Add("alchemy collection a", new RoomFeatureDungeon(alchemyProps + "AlchemyCollection1", RoomFeatureType.Prop)
                                            {lootChance = 30}, new []{"alchemy collection"});
            Add("alchemy collection b", new RoomFeatureDungeon(alchemyProps + "AlchemyCollection2", RoomFeatureType.Prop)
                                            {lootChance = 30}, new []{"alchemy collection"});
            Add("alchemy collection b", new RoomFeatureDungeon(alchemyProps + "AlchemyCollection3", RoomFeatureType.Prop)
                                            {lootChance = 30}, new []{"alchemy collection"});
        }


        /// <summary>
        /// Adds two wall props: a flag from wallCoverings and a weapon display, from weaponProps,
        /// keyed crest.
        /// </summary>
        void AddWallDecorations()
        {
            Add("flag", new RoomFeatureDungeon(wallCoverings + "dfk_flag_02_a", RoomFeatureType.WallProp),
                new []{"wall-decor", "clickable"});
            Add("crest", new RoomFeatureDungeon(weaponProps + "WeaponDisplay", RoomFeatureType.WallProp),
                new []{"family-crest", "clickable"});
        }
        
        /// <summary>
        /// Adds nine Door prefabs, each with a second float argument between 0.2f and 0.6f, and
        /// then a SouthDoor. None of the nine plain doors has tags.
        /// </summary>
        void AddDoors()
        {
            Add("door",new Door(doors + "BarredDoor", 0.6f));
            Add("door",new Door(doors + "Door_DoubleWood", 0.6f));
            Add("door",new Door(doors + "Door_HeavyReinforced", 0.4f));
            Add("door",new Door(doors + "Door_Metal1", 0.4f));
            Add("door",new Door(doors + "Door_Metal2", 0.4f));
            Add("door",new Door(doors + "Door_Reinforced", 0.3f));
            Add("door",new Door(doors + "Door_SimpleWood1", 0.2f));
            Add("door",new Door(doors + "Door_StoneDoor1", 0.2f));
            Add("door",new Door(doors + "Door_StoneDoor2", 0.5f));
            // SouthDoor receives this while the constructor is still running. At that moment only
            // the first batch of constructor entries has been added, because AddDoors is the first
            // helper called.
            Add("door", new SouthDoor(this), new []{"door south"});
        }
        
        /// <summary>
        /// Adds candles and candlesticks as Props, with one WallProp. The size or shape words
        /// little, cluster, small, floor and wall are paired with lit.
        /// </summary>
        void AddLighting()
        {
            Add("candle", new RoomFeatureDungeon(lightingProps + "Candles_04", RoomFeatureType.Prop), new []{"little", "lit"});
            Add("candle", new RoomFeatureDungeon(lightingProps + "Candle_Lit_1 1", RoomFeatureType.Prop), new []{"little", "lit"});
            Add("candle", new RoomFeatureDungeon(lightingProps + "CandleCluster", RoomFeatureType.Prop), new []{"cluster", "lit"});
            Add("candle", new RoomFeatureDungeon(lightingProps + "CandleCluster2", RoomFeatureType.Prop), new []{"cluster", "lit"});
            // The only entry here without a lit tag, tagged candle-holder and clickable instead.
            Add("candle holder", new RoomFeatureDungeon(lightingProps + "Candle_Holder", RoomFeatureType.Prop),
                new []{"candle-holder", "clickable"});
            // The floor candlestick is the only lighting entry set against the wall; the wall
            // candlestick below uses the WallProp type instead.
            Add("candlestick",new RoomFeatureDungeon(lightingProps + "Candlestick_Floor_01_Lit", RoomFeatureType.Prop)
                                  {againstWall = true}, new []{"lit", "floor"});
            Add("candlestick", new RoomFeatureDungeon(lightingProps + "Candlestick_01", RoomFeatureType.Prop), new []{"lit", "small"});
            Add("candlestick", new RoomFeatureDungeon(lightingProps + "Candlestick_Wall_Lit", RoomFeatureType.WallProp), new []{"lit", "wall"});
        }
        
        /// <summary>
        /// Adds study books, papers, globes, a skull, scrolls, ink and letters. The first twelve
        /// entries come from the Vertical subfolder and are isPhantom with bookshelf and vertical
        /// tags; the rest are plain props.
        /// </summary>
        void AddStudyStuff()
        {
            Add("book", new RoomFeatureDungeon(bookProps + "Vertical/Book_01_Full", RoomFeatureType.Prop)
                            {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("book", new RoomFeatureDungeon(bookProps + "Vertical/Book_02_Full", RoomFeatureType.Prop)
                            {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("book", new RoomFeatureDungeon(bookProps + "Vertical/Book_03_Full", RoomFeatureType.Prop)
                            {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("book", new RoomFeatureDungeon(bookProps + "Vertical/Book_04_Full", RoomFeatureType.Prop)
                            {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("book", new RoomFeatureDungeon(bookProps + "Vertical/Book_05_Full", RoomFeatureType.Prop)
                            {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("book", new RoomFeatureDungeon(bookProps + "Vertical/Book_05_Full_02", RoomFeatureType.Prop)
                            {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            // The Mixed prefabs are keyed paper even though they share the bookshelf and vertical
            // tags with the full books.
            Add("paper", new RoomFeatureDungeon(bookProps + "Vertical/Mixed_01", RoomFeatureType.Prop)
                             {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Vertical/Mixed_02", RoomFeatureType.Prop)
                             {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Vertical/Mixed_03", RoomFeatureType.Prop)
                             {isPhantom = true}, new []{"bookshelf", "reading", "study", "vertical"});
            // Globe and skull reuse the keys globe and skull, which also appear in the constructor
            // and AddTombStuff, but here they carry bookshelf tags.
            Add("globe", new RoomFeatureDungeon(bookProps + "Vertical/Globe_01", RoomFeatureType.Prop)
                             {isPhantom = true}, new []{"bookshelf", "globe", "study", "vertical"});
            Add("globe", new RoomFeatureDungeon(bookProps + "Vertical/Globe_02", RoomFeatureType.Prop)
                             {isPhantom = true}, new []{"bookshelf", "globe", "study", "vertical"});
            Add("skull", new RoomFeatureDungeon(bookProps + "Vertical/Skull_01", RoomFeatureType.Prop)
                             {isPhantom = true}, new []{"bookshelf", "skull", "study", "vertical"});
            // Plain books Book_01 to Book_05 are tagged reading and study; Book_06 adds open_book.
            Add("book", new RoomFeatureDungeon(bookProps + "Book_01", RoomFeatureType.Prop), new []{"reading", "study"});
            Add("book", new RoomFeatureDungeon(bookProps + "Book_02", RoomFeatureType.Prop), new []{"reading", "study"});
            Add("book", new RoomFeatureDungeon(bookProps + "Book_03", RoomFeatureType.Prop), new []{"reading", "study"});
            Add("book", new RoomFeatureDungeon(bookProps + "Book_04", RoomFeatureType.Prop), new []{"reading", "study"});
            Add("book", new RoomFeatureDungeon(bookProps + "Book_05", RoomFeatureType.Prop), new []{"reading", "study"});
            Add("book", new RoomFeatureDungeon(bookProps + "Book_06", RoomFeatureType.Prop), new []{"reading", "study", "open_book"});
            // Six book presets share the extra tag stack.
            Add("book", new RoomFeatureDungeon(bookProps + "Books_Preset_01", RoomFeatureType.Prop), new []{"reading", "study", "stack"});
            Add("book", new RoomFeatureDungeon(bookProps + "Books_Preset_02", RoomFeatureType.Prop), new []{"reading", "study", "stack"});
            Add("book", new RoomFeatureDungeon(bookProps + "Books_Preset_03", RoomFeatureType.Prop), new []{"reading", "study", "stack"});
            Add("book", new RoomFeatureDungeon(bookProps + "Books_Preset_04", RoomFeatureType.Prop), new []{"reading", "study", "stack"});
            Add("book", new RoomFeatureDungeon(bookProps + "Books_Preset_05", RoomFeatureType.Prop), new []{"reading", "study", "stack"});
            Add("book", new RoomFeatureDungeon(bookProps + "Books_Preset_06", RoomFeatureType.Prop), new []{"reading", "study", "stack"});
            // Paper_01 to Paper_05 carry writing as well as reading; Paper_Preset_01 does not.
            Add("paper", new RoomFeatureDungeon(bookProps + "Paper_01", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Paper_02", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Paper_03", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Paper_04", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Paper_05", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            Add("paper", new RoomFeatureDungeon(bookProps + "Paper_Preset_01", RoomFeatureType.Prop), new []{"reading", "study"});
            Add("scroll", new RoomFeatureDungeon(bookProps + "Scroll_01", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            // The inkpot comes from alchemyProps and is tagged writing and study but not reading.
            Add("inkpot", new RoomFeatureDungeon(alchemyProps + "Inkpot_01", RoomFeatureType.Prop), new []{"writing", "study"});
            // Four letters entries from envelopeProps, all with the same three tags.
            Add("letters", new RoomFeatureDungeon(envelopeProps + "Envelope", RoomFeatureType.Prop), new []{"reading", "writing", "study"});
            Add("letters",new RoomFeatureDungeon(envelopeProps + "Envelopes_Preset1", RoomFeatureType.Prop),
                new []{"reading", "writing", "study"});
            Add("letters",new RoomFeatureDungeon(envelopeProps + "Envelopes_Preset2", RoomFeatureType.Prop),
                new []{"reading", "writing", "study"});
            Add("letters", new RoomFeatureDungeon(envelopeProps + "EnvelopeStack", RoomFeatureType.Prop), 
                new []{"reading", "writing", "study"});
        }
        
        /// <summary>
        /// Adds bookcases in many stacking and facing variants, book collections, book cupboards, a
        /// grand staircase, window columns, study tables and fancy fireplaces.
        /// </summary>
        void AddLibraryStuff()
        {
            // trapChance 1 here and on the two stacking bookcases is the lowest trapChance set in
            // the class.
            Add("bookcase", new RoomFeatureDungeon(bookProps + "Bookcase2_Books", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 10, trapChance = 1}, new []{"library", "clickable"});
            // The -stacking and -stacking-up variants are tagged with their own suffixes.
            Add("bookcase", new AutoFillableRF(random,bookProps + "Bookcase2_Books-stacking", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 10, trapChance = 1},
                new[] { "bookcase-stacking", "clickable" });
            Add("bookcase",new AutoFillableRF(random,bookProps + "Bookcase2_Books-stacking-up", RoomFeatureType.Prop)
                               {againstWall = true, lootChance = 10, trapChance = 1},
                new [] { "bookcase-stacking-up", "clickable"});
            // The same tall prefab is added three times, facing North, West and East, each with a
            // matching direction tag. All three have fillAvailableSpace and isChimney. No
            // South-facing variant is registered.
            Add("bookcase",new AutoFillableRF(random,bookProps + "Bookcase2_VerticallyStacked_High_1short_Books_diverse",
                                   RoomFeatureType.Prop)
                               {againstWall = true, fillAvailableSpace = true, facing = WallFacing.North,
                                   isChimney = true, lootChance = 10, trapChance = 10},
                new[] { "vertical", "high", "fill", "north" });
            Add("bookcase",new AutoFillableRF(random,
                                   bookProps + "Bookcase2_VerticallyStacked_High_1short_Books_diverse",
                                   RoomFeatureType.Prop)
                               {againstWall = true, fillAvailableSpace = true, facing = WallFacing.West,
                                   isChimney = true, lootChance = 10, trapChance = 10}, 
                new[] { "vertical", "high", "fill", "west" });
            Add("bookcase",new AutoFillableRF(random,bookProps + "Bookcase2_VerticallyStacked_High_1short_Books_diverse",
                                   RoomFeatureType.Prop)
                               {againstWall = true, fillAvailableSpace = true, facing = WallFacing.East,
                                   isChimney = true, lootChance = 10, trapChance = 10},
                new[] { "vertical", "high", "fill", "east" });
            // The tall diverse bookcase without the 1short part and without fillAvailableSpace;
            // tagged only vertical and high.
            Add("bookcase", new AutoFillableRF(random,bookProps + "Bookcase2_VerticallyStacked_High_Books_diverse",
                                   RoomFeatureType.Prop)
                               {againstWall = true, lootChance = 10, trapChance = 10},
                new[] { "vertical", "high" });
            // Three stacking variants, centre, left and right, each tagged with its suffix, all
            // with lootChance 10 and trapChance 10.
            Add("bookcase",new AutoFillableRF(random,bookProps + "Bookcase2_VerticallyStacked_High_Books-stacking", RoomFeatureType.Prop)
                               {againstWall = true, lootChance = 10, trapChance = 10},
                new[] { "clickable", "vertical", "high", "stacking" });
            Add("bookcase",new AutoFillableRF(random,
                                   bookProps + "Bookcase2_VerticallyStacked_High_Books-stacking-left",
                                   RoomFeatureType.Prop)
                               {againstWall = true, lootChance = 10, trapChance = 10},
                new[] { "clickable", "vertical", "high", "stacking-left" });
            Add("bookcase", new AutoFillableRF(random,bookProps + "Bookcase2_VerticallyStacked_High_Books-stacking-right",
                                   RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 10, trapChance = 10},
                new[] { "clickable", "vertical", "high", "stacking-right" });
            // Ten -Library collections tagged bookcase and library, from Book_01 to Book_05,
            // Book_05_02, Mixed_01 to 03 and Mixed_Randomized. Only Mixed_Randomized is an
            // AutoFillableRF.
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_01_Full-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_02_Full-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_03_Full-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_04_Full-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_05_Full-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection",new RoomFeatureDungeon(bookProps + "Vertical/Book_05_Full_02-Library",
                RoomFeatureType.Prop), new []{"bookcase", "library", "clickable"});
            Add("collection",new RoomFeatureDungeon(bookProps + "Vertical/Mixed_01-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Mixed_02-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Mixed_03-Library", RoomFeatureType.Prop),
                new []{"bookcase", "library", "clickable"});
            Add("collection", new AutoFillableRF(random,bookProps + "Vertical/Mixed_Randomized-Library",
                RoomFeatureType.Prop), new []{"bookcase", "library", "clickable"});
            // Eight single-book collections, including three _Fat variants, share the tags book,
            // single, library and clickable.
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_01-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_02-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection",new RoomFeatureDungeon(bookProps + "Vertical/Book_02_Fat-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_03-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_04-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection",new RoomFeatureDungeon(bookProps + "Vertical/Book_04_Fat-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_05-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "Vertical/Book_05_Fat-Library", RoomFeatureType.Prop),
                new []{"book", "single", "library", "clickable"});
           
            // All three back-to-back cupboards set freezeRotationY. The two set pieces, 4x4 and
            // 5x5, also set centerItem to false explicitly and add the set-piece tag.
            Add("book cupboard",new RoomFeatureDungeon(bookProps + "BookCupboards_BackToBack", RoomFeatureType.Prop)
                                    {freezeRotationY = true},
                new []{"library", "cupboard", "clickable"});
            Add("book cupboard",new RoomFeatureDungeon(bookProps + "BookCupboards_BackToBack_SetPiece_4x4",
                                    RoomFeatureType.Prop)
                                    {freezeRotationY = true, centerItem = false},
                new []{"library", "cupboard", "set-piece", "clickable"});
            Add("book cupboard",new RoomFeatureDungeon(bookProps + "BookCupboards_BackToBack_SetPiece_5x5",
                                    RoomFeatureType.Prop)
                                    {freezeRotationY = true, centerItem = false},
                new []{"library", "cupboard", "set-piece", "clickable"});
            // Registered under the bookcase key but tagged cupboard; it is the only library
            // bookcase with quest-item.
            Add("bookcase", new AutoFillableRF(random,bookProps + "BookcaseCupboard", RoomFeatureType.Prop),
                new [] { "cupboard", "clickable", "quest-item" });
            // Six cupboard collections with identical tags that differ only by the trailing number
            // 1 to 6.
            Add("collection", new RoomFeatureDungeon(bookProps + "BookcaseCupboardCollection1", RoomFeatureType.Prop), 
                new []{"bookcase", "cupboard", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "BookcaseCupboardCollection2", RoomFeatureType.Prop),
                new []{"bookcase", "cupboard", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "BookcaseCupboardCollection3", RoomFeatureType.Prop),
                new []{"bookcase", "cupboard", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "BookcaseCupboardCollection4", RoomFeatureType.Prop),
                new []{"bookcase", "cupboard", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "BookcaseCupboardCollection5", RoomFeatureType.Prop),
                new []{"bookcase", "cupboard", "clickable"});
            Add("collection", new RoomFeatureDungeon(bookProps + "BookcaseCupboardCollection6", RoomFeatureType.Prop),
                new []{"bookcase", "cupboard", "clickable"});

            // A grand centre staircase that combines againstWall, centerItem, North facing and
            // isChimney, registered under the stairway key with the tags center and grand.
            Add("stairway", new AutoFillableRF(random,stairsProps + "CenterStaircase_Platform", RoomFeatureType.Prop)
                                { againstWall = true, centerItem = true, facing = WallFacing.North, isChimney = true },
                new [] { "center", "grand" });
            // The same two-column window prefab is added twice, facing West and East, with
            // matching direction tags.
            Add("column", new RoomFeatureDungeon("Library/Columns/TwoColumnsWithTwoWindowsInBetween",
                RoomFeatureType.Prop){againstWall = true, isChimney = true, centerItem = true,
                    facing = WallFacing.West}, new []{"library", "windows", "west"});
            Add("column", new RoomFeatureDungeon("Library/Columns/TwoColumnsWithTwoWindowsInBetween",
                RoomFeatureType.Prop){againstWall = true, isChimney = true, centerItem = true,
                facing = WallFacing.East}, new []{"library", "windows", "east"});
            // Two AutoFillableRF study tables, plain and curved-leg, tagged study.
            Add("table",new AutoFillableRF(random,tableProps + "Table_01", RoomFeatureType.Prop),
                new []{"study", "clickable"});
            Add("table", new AutoFillableRF(random,tableProps + "Table_01_CurvedLegs", RoomFeatureType.Prop),
                new []{"study", "clickable"});
            // Fireplace_Table_Fancy is added here facing West and East; AddFancyBedroomStuff adds
            // it a third time with no facing and the tag anywall.
            Add("fireplace",new AutoFillableRF(random,libraryProps + "Fireplace_Table_Fancy", RoomFeatureType.Prop)
                                { againstWall = true, isChimney = true, facing = WallFacing.West },
                new [] { "light", "table", "fancy", "west" });
            Add("fireplace",new AutoFillableRF(random,libraryProps + "Fireplace_Table_Fancy", RoomFeatureType.Prop)
                                { againstWall = true, isChimney = true, facing = WallFacing.East },
                new [] { "light", "table", "fancy", "east" });
        }

        /// <summary>
        /// Adds alchemy bottles, potions, flasks, stands and instruments from alchemyProps, plus an
        /// incense jar from libraryProps.
        /// </summary>
        void AddAlchemyStuff()
        {
            // Potion_01 to Potion_04 are tagged bottle and alchemy; the blue and red potions after
            // them only alchemy.
            Add("potion", new RoomFeatureDungeon(alchemyProps + "Potion_01", RoomFeatureType.Prop), 
                new []{"bottle", "alchemy"});
            Add("potion", new RoomFeatureDungeon(alchemyProps + "Potion_02", RoomFeatureType.Prop),
                new []{"bottle", "alchemy"});
            Add("potion", new RoomFeatureDungeon(alchemyProps + "Potion_03", RoomFeatureType.Prop), 
                new []{"bottle", "alchemy"});
            Add("potion", new RoomFeatureDungeon(alchemyProps + "Potion_04", RoomFeatureType.Prop), 
                new []{"bottle", "alchemy"});
            Add("potion", new RoomFeatureDungeon(alchemyProps + "Potion_Blue_01", RoomFeatureType.Prop),
                new []{"alchemy"});
            Add("potion", new RoomFeatureDungeon(alchemyProps + "Potion_Red_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            // The mortar is the one alchemy-folder entry here with no tags.
            Add("mortar", new RoomFeatureDungeon(alchemyProps + "Mortar_01", RoomFeatureType.Prop));
            Add("burner", new RoomFeatureDungeon(alchemyProps + "Gas_Burner_01", RoomFeatureType.Prop),
                new []{"alchemy"});
            Add("retort", new RoomFeatureDungeon(alchemyProps + "Retort_Preset_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("sandglass", new RoomFeatureDungeon(alchemyProps + "Sandglass_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("scale", new RoomFeatureDungeon(alchemyProps + "Scale_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("stand", new RoomFeatureDungeon(alchemyProps + "Stand_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("stand", new RoomFeatureDungeon(alchemyProps + "Stand_02", RoomFeatureType.Prop),
                new []{"alchemy"});
            Add("flask", new RoomFeatureDungeon(alchemyProps + "Flask_01", RoomFeatureType.Prop),
                new []{"alchemy"});
            Add("flask", new RoomFeatureDungeon(alchemyProps + "Flask_02", RoomFeatureType.Prop),
                new []{"alchemy"});
            Add("flask", new RoomFeatureDungeon(alchemyProps + "Flask_03", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("flask", new RoomFeatureDungeon(alchemyProps + "Flask_04", RoomFeatureType.Prop),
                new []{"alchemy"});
            Add("flask", new RoomFeatureDungeon(alchemyProps + "Flask_05", RoomFeatureType.Prop),
                new []{"alchemy"});
            // The two glass jars are registered under the bottle key next to Bottle_01 to 03.
            Add("bottle", new RoomFeatureDungeon(alchemyProps + "Bottle_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("bottle", new RoomFeatureDungeon(alchemyProps + "Bottle_02", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("bottle", new RoomFeatureDungeon(alchemyProps + "Bottle_03", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("bottle", new RoomFeatureDungeon(alchemyProps + "Glass_Jar_01", RoomFeatureType.Prop), 
                new []{"alchemy"});
            Add("bottle", new RoomFeatureDungeon(alchemyProps + "Glass_Jar_02", RoomFeatureType.Prop),
                new []{"alchemy"});
            // Keyed jar like the storage jugs, but tagged only incense-jar.
            Add("jar",new RoomFeatureDungeon(libraryProps + "IncenseJar", RoomFeatureType.Prop),
                new []{"incense-jar"});
        }
        
        /// <summary>
        /// Adds beds, tables, desks, storage, seating, a vanity, fireplaces and an altar.
        /// </summary>
        void AddFancyBedroomStuff()
        {
            // Seven fancy beds set symbol to 'b' and assign type Prop in the initializer, the same
            // value already passed to the constructor.
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_A_02", RoomFeatureType.Prop)
                           {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new []{"ornate", "sleep", "clickable"});
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_A_03", RoomFeatureType.Prop)
                {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new []{"ornate", "sleep", "clickable"});
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_C_03", RoomFeatureType.Prop)
                {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new []{"ornate", "sleep", "clickable"});
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_D_02", RoomFeatureType.Prop)
                {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new []{"ornate", "sleep", "clickable"});
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_D_03", RoomFeatureType.Prop)
                {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new []{"ornate", "sleep", "clickable"});
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_E_02", RoomFeatureType.Prop)
                {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new[] { "ornate", "sleep", "clickable" });
            Add("bed", new AutoFillableRF(random,bedProps + "Fancy_Bed_E_03", RoomFeatureType.Prop)
                {symbol = 'b', type = RoomFeatureType.Prop, againstWall = true},
                new []{"ornate", "sleep", "clickable"});
            // The single bed sets only againstWall and has no ornate tag.
            Add("bed", new AutoFillableRF(random,bedProps + "Single_Bed", RoomFeatureType.Prop)
                {againstWall = true},
                new []{"sleep", "clickable"});
            // The initializer runs after the constructor, so the type assignment leaves the final
            // type as WallProp whatever the constructor did with the Prop argument. The entry
            // faces East and is tagged bed-row.
            Add("bed", new AutoFillableRF(random,bedProps + "BedRow", RoomFeatureType.Prop)
                {againstWall = true, type = RoomFeatureType.WallProp, facing = WallFacing.East},
                new[] { "sleep", "bed-row" });
            // Four plain beds: Bed_C variants tagged double-bed and Bed_A variants tagged
            // single-bed, all set against the wall.
            Add("bed", new RoomFeatureDungeon(bedProps + "Bed_C_02", RoomFeatureType.Prop)
                           {againstWall = true},
                new []{"sleep", "double-bed", "clickable"});
            Add("bed", new RoomFeatureDungeon(bedProps + "Bed_C_03", RoomFeatureType.Prop)
                           {againstWall = true},
                new []{"sleep", "double-bed", "clickable"});
            Add("bed", new RoomFeatureDungeon(bedProps + "Bed_A_02", RoomFeatureType.Prop)
                           {againstWall = true},
                new[] { "sleep", "single-bed", "clickable"});
            Add("bed", new RoomFeatureDungeon(bedProps + "Bed_A_03", RoomFeatureType.Prop)
                           {againstWall = true},
                new[] { "sleep", "single-bed", "clickable" });
            // Bed_A_04 differs from the other Bed_A entries by being an AutoFillableRF without a
            // size tag.
            Add("bed", new AutoFillableRF(random,bedProps + "Bed_A_04", RoomFeatureType.Prop)
                           {againstWall = true},
                new []{ "sleep", "clickable"});
            // Two end tables: the ornate one against the wall, the wooden one free-standing and
            // tagged as a clickable quest item.
            Add("table", new AutoFillableRF(random,tableProps + "EndTable", RoomFeatureType.Prop)
                             {againstWall = true},
                new []{"ornate", "end-table"});
            Add("table", new AutoFillableRF(random,tableProps + "EndTable_Wooden", RoomFeatureType.Prop),
                new []{"wooden", "end-table", "clickable", "quest-item"});
            // The coffee table from tempAssets and the fancy table share the tag coffee-table and
            // lootChance 30.
            Add("table", new AutoFillableRF(random,tempAssets + "Coffee_Table_01", RoomFeatureType.Prop)
                             {lootChance = 30}, new []{"coffee-table", "clickable", "quest-item"});
            Add("table", new AutoFillableRF(random,tableProps + "Fancy_Table_02", RoomFeatureType.Prop)
                             {lootChance = 30}, new []{"coffee-table", "fancy", "clickable"});
            // Both desks have lootChance 50; the stone desk is set against the wall and adds
            // stone-desk and study tags.
            Add("desk", new AutoFillableRF(random,tableProps + "Short_Table_02", RoomFeatureType.Prop)
                            {lootChance = 50},
                new[] { "clickable", "quest-item" });
            Add("desk", new AutoFillableRF(random,tableProps + "StoneDesk", RoomFeatureType.Prop)
                            {againstWall = true, lootChance = 50}, new []{"stone-desk", "study", "clickable", "quest-item"});
            // symbol 'd' marks the dresser, as 'b' marks the fancy beds; lootChance 15.
            Add("dresser",new AutoFillableRF(random,libraryProps + "Dresser_01", RoomFeatureType.Prop)
                              {againstWall = true, symbol = 'd', lootChance = 15},
                new []{"wooden", "closet", "clickable", "quest-item"});
            // Three footlockers with lootChance 50 and trapChance 30. Only the Footlocker prefab
            // is a quest item; the two small crates are tagged wooden.
            Add("footlocker", new RoomFeatureDungeon(libraryProps + "Footlocker", RoomFeatureType.Prop)
                                  {lootChance = 50, trapChance = 30}, new []{"storage", "closet", "clickable", "quest-item"});
            Add("footlocker",new RoomFeatureDungeon(libraryProps + "Prop_Crate02_Small", RoomFeatureType.Prop)
                                 {lootChance = 50, trapChance = 30}, new []{"storage", "wooden", "clickable"});
            Add("footlocker",new RoomFeatureDungeon(libraryProps + "Prop_Crate03_Small", RoomFeatureType.Prop)
                                 {lootChance = 50, trapChance = 30}, new []{"storage", "wooden", "clickable"});
            // Two couches from tempAssets; Couch_03 adds the big tag.
            Add("couch", new AutoFillableRF(random,tempAssets + "Couch_01", RoomFeatureType.Prop),
                new []{"ornate", "seating", "clickable"});
            Add("couch", new AutoFillableRF(random,tempAssets + "Couch_03", RoomFeatureType.Prop),
                new []{"ornate", "seating", "big", "clickable"});
            // Fancy chairs and footstools all share ornate, seating and clickable.
            Add("chair", new RoomFeatureDungeon(chairProps + "Fancy_Chair_01", RoomFeatureType.Prop),
                new []{"ornate", "seating", "clickable"});
            Add("chair", new RoomFeatureDungeon(chairProps + "Fancy_Chair_02", RoomFeatureType.Prop),
                new []{"ornate", "seating", "clickable"});
            Add("footstool", new RoomFeatureDungeon(tempAssets + "Footstool_01", RoomFeatureType.Prop), 
                new []{"ornate", "seating", "clickable"});
            Add("footstool", new RoomFeatureDungeon(tempAssets + "Footstool_02", RoomFeatureType.Prop), 
                new []{"ornate", "seating", "clickable"});
            // Set against the wall with lootChance 30 and tagged perfume.
            Add("vanity",new AutoFillableRF(random,tempAssets + "Vanity_03", RoomFeatureType.Prop)
                             {againstWall = true, lootChance = 30},
                new[] { "ornate", "perfume", "clickable", "quest-item" });
            // The plain fireplace, set against the wall with isChimney and tagged light.
            Add("fireplace", new AutoFillableRF(random,libraryProps + "Fireplace", RoomFeatureType.Prop)
                             	{againstWall = true, isChimney = true}, new []{"light"});
            // The wall-neutral copy of the fancy fireplace from AddLibraryStuff: no facing is set
            // and the tag is anywall.
            Add("fireplace",new AutoFillableRF(random,libraryProps + "Fireplace_Table_Fancy", RoomFeatureType.Prop)
                                { againstWall = true, isChimney = true },
                new [] { "light", "table", "fancy", "anywall" });
            // altar
            Add("altar", new AutoFillableRF(random,libraryProps + "Shrine_Altar", RoomFeatureType.Prop)
                             {againstWall = true, lootChance = 30}, new []{"shrine-altar", "clickable"});
        }

        /// <summary>
        /// Adds carpets and floor paintings. Several rugs are added in pairs, one with centerItem
        /// and one without.
        /// </summary>
        void AddRugs()
        {
            // RugRed appears twice with the same tags; only the first sets centerItem. RugYellow
            // and RugBear follow the same pairing.
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugRed", RoomFeatureType.Carpet)
                           {centerItem = true, isPhantom = true},
                new[]{ "big red rug", "big", "clickable" });
            Add("rug",  new RoomFeatureDungeon(floorCoverings + "RugRed", RoomFeatureType.Carpet){isPhantom = true},
                new[] { "big red rug", "big", "clickable" });
            // The medium rug is tagged big; the small rug below is tagged small.
            Add("rug",  new RoomFeatureDungeon(floorCoverings + "RugRed_Medium", RoomFeatureType.Carpet)
                            {isPhantom = true},
                new[] { "medium red rug", "big", "clickable" });
            Add("rug",  new RoomFeatureDungeon(floorCoverings + "RugRed_Small", RoomFeatureType.Carpet)
                            {isPhantom = true},
                new[] { "small red rug", "small", "clickable" });
            // LongRugRed appears twice. The second copy is centred, allows only the angle 270,
            // freezes Y rotation and swaps clickable for center.
            Add("rug",  new RoomFeatureDungeon(floorCoverings + "LongRugRed", RoomFeatureType.Carpet)
                            {isPhantom = true},
                new[] { "ulong red rug", "big", "ulong", "clickable" });
            Add("rug", new RoomFeatureDungeon(floorCoverings + "LongRugRed", RoomFeatureType.Carpet)
                           {
                               isPhantom = true, centerItem = true,
                               allowedRotationAngles = new List<float> { 270f }, freezeRotationY = true
                           },
                new [] { "ulong red rug", "big", "ulong", "center" });
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugYellow", RoomFeatureType.Carpet)
                           {centerItem = true, isPhantom = true},
                new[] { "yellow rug", "big", "clickable" });
            Add("rug",  new RoomFeatureDungeon(floorCoverings + "RugYellow", RoomFeatureType.Carpet){isPhantom = true},
                new[] { "yellow rug", "big", "clickable" });
            // The square yellow rug is never centred.
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugYellow_Square", RoomFeatureType.Carpet)
                           {
                               isPhantom = true
                           },
                new [] { "square yellow rug", "big", "clickable" });
            // Black-gold long and medium rugs, tagged "ulong black rug" and "medium black rug".
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugBlackGold_Long", RoomFeatureType.Carpet)
                           {
                               isPhantom = true
                           },
                new [] { "rug", "big", "ulong black rug", "clickable" });
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugBlackGold_Medium", RoomFeatureType.Carpet)
                           {isPhantom = true},
                new[] { "big", "medium black rug", "clickable" });
            // The bear rug is an AutoFillableRF with the Prop type rather than a Carpet, added
            // once centred and once not.
            Add("rug", new AutoFillableRF(random, floorCoverings + "RugBear", RoomFeatureType.Prop)
                           {centerItem = true, isPhantom = true}, 
                new []{ "rug", "big", "bear rug"});
            Add("rug", new AutoFillableRF(random,floorCoverings + "RugBear", RoomFeatureType.Prop){isPhantom = true},
                new []{ "rug", "big", "bear rug"});
            // The bear head is a Prop with no isPhantom and the single tag bear head.
            Add("rug", new RoomFeatureDungeon(floorCoverings + "BearRugHead", RoomFeatureType.Prop),
                new[] { "bear head" });
            // Tagged poor, the same quality word used by the wall materials.
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugStraw", RoomFeatureType.Carpet)
                           {isPhantom = true},
                new[] { "straw rug", "straw", "poor" });
            // The centred stone rug is tagged both entrance and exit.
            Add("rug", new RoomFeatureDungeon(floorCoverings + "RugStone", RoomFeatureType.Carpet)
                           {isPhantom = true, centerItem = true},
                new[] { "stone rug", "stone", "entrance", "exit" });
            // Twenty-five floor paintings from floorCoveringsPaintings go under the rug key as
            // Props. They have no isPhantom and only the tag painting.
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "AbstractPainting1", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "AbstractPainting2", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "AbstractPainting3", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "AbstractPainting4", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "AbstractPainting5", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "AbstractPainting10", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "IllustrationPainting1", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "IllustrationPainting2", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "IllustrationPainting3", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting4", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting7", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting10", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting12", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting13", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting14", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting15", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "LandscapePainting16", RoomFeatureType.Prop),
                new[] { "painting" });
            // PaintingVertical exists only in the floor set; it has no wall-painting counterpart.
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PaintingVertical", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting1", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting2", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting3", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting4", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting5", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting6", RoomFeatureType.Prop),
                new[] { "painting" });
            Add("rug",  new RoomFeatureDungeon(floorCoveringsPaintings + "PortraitPainting7", RoomFeatureType.Prop),
                new[] { "painting" });
        }

        /// <summary>
        /// Adds a single cup from alchemyProps, tagged drinking like the tavern mug.
        /// </summary>
        void AddFoodStuff()
        {
            Add("cup", new RoomFeatureDungeon(alchemyProps + "Cup_01", RoomFeatureType.Prop), new []{"drinking"});
        }
        
        /// <summary>
        /// Four plants, all set against the wall: two tagged small and two tagged large.
        /// </summary>
        void AddDecorStuff()
        {
            Add("plant", new RoomFeatureDungeon(plantProps + "Plant_01", RoomFeatureType.Prop)
                             {againstWall = true}, new[] { "small" });
            Add("plant", new RoomFeatureDungeon(plantProps + "Plant_02",RoomFeatureType.Prop)
                             {againstWall = true}, new[] { "small" });
            Add("plant", new RoomFeatureDungeon(plantProps + "DutchDragonPlant",RoomFeatureType.Prop)
                             {againstWall = true}, new[] { "large" });
            Add("plant", new RoomFeatureDungeon(plantProps + "PlantPrefab",RoomFeatureType.Prop)
                             {againstWall = true}, new[] { "large" });
        }

        /// <summary>
        /// Adds fountains, statues, armor displays, a vase sculpture and wells.
        /// </summary>
        void AddCenterpieces()
        {
            // Both fountains are centred with lootChance 30; only the AutoFillableRF base adds
            // statue and water tags.
            Add("fountain",new AutoFillableRF(random,fountainProps + "Fountain_Base", RoomFeatureType.Prop)
                               {centerItem = true, lootChance = 30}, new[] { "statue", "water", "clickable"});
            Add("fountain", new RoomFeatureDungeon(fountainProps + "pref_Fountain", RoomFeatureType.Prop)
                                {centerItem = true, lootChance = 30}, new[]{"clickable"});
            // The angel statue stands free; the hooded statue is set against the wall with
            // lootChance 30.
            Add("statue",new RoomFeatureDungeon(statueProps + "angelStatue", RoomFeatureType.Prop),
                new []{"angel-statue", "big", "clickable"});
            Add("statue",new AutoFillableRF(random, statueProps + "Hooded_Statue", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30},
                new[] { "hooded-statue", "big", "clickable" });
            // Four armor displays share the armor-display tag, with a second tag naming each
            // variant: dark, gold, immortal and main.
            Add("statue",new RoomFeatureDungeon(statueProps + "ArmorDisplay_Dark", RoomFeatureType.Prop)
                                {againstWall = true},
                new[] { "armor-display", "armor-display-dark" });
            Add("statue",new RoomFeatureDungeon(statueProps + "ArmorDisplay_Gold", RoomFeatureType.Prop)
                                {againstWall = true},
                new[] { "armor-display", "armor-display-gold" });
            Add("statue",new RoomFeatureDungeon(statueProps + "ArmorDisplay_Immortal", RoomFeatureType.Prop)
                                {againstWall = true},
                new[] { "armor-display", "armor-display-immortal" });
            Add("statue",new RoomFeatureDungeon(statueProps + "ArmorDisplay_Main", RoomFeatureType.Prop)
                                {againstWall = true},
                new[] { "armor-display", "armor-display-main" });
            // Keyed sculpture but tagged statue, vase and burial; burial is the same tag the tomb
            // jars and weapon stashes carry.
            Add("sculpture",new RoomFeatureDungeon(statueProps + "Sculpture_Vase", RoomFeatureType.Prop)
                                {againstWall = true, lootChance = 30},
                new[] { "statue", "vase", "burial", "clickable" });
            // The centred AutoFillableRF well is tagged water like the fountain base; the well
            // object below is isPhantom and tagged well-object.
            Add("well",new AutoFillableRF(random,libraryProps + "Well", RoomFeatureType.Prop)
                               {centerItem = true}, new []{"water", "clickable"});
            Add("well",new RoomFeatureDungeon(libraryProps + "Well_Object", RoomFeatureType.Prop)
                              {isPhantom = true},
                new[] { "well-object", "clickable" });
        }

        /// <summary>
        /// Adds dirt piles, a centred drain, crypt shelves, a mummy, melting candles, crypt arches
        /// and spider webs.
        /// </summary>
        void AddCryptStuff()
        {
            // PileOfDirt takes only a path; both piles have lootChance 5 and isPhantom, and the
            // bone pile adds bones.
            Add("dirt-pile",new PileOfDirt(libraryProps + "Dirt/PileOfDirt1")
                                {lootChance = 5, isPhantom = true}, new []{"clickable"});
            Add("dirt-pile",new PileOfDirt(libraryProps + "Dirt/PileOfDirtBone")
                                {lootChance = 5, isPhantom = true}, new []{"bones", "clickable"});
            // Grate_02 is a centred floor Prop tagged center, unlike Grate_01, the WallProp drain
            // in the constructor.
            Add("drain", new RoomFeatureDungeon("Library/Drain/Grate_02", RoomFeatureType.Prop)
                             {centerItem = true, isPhantom = true}, new []{"center"});
            // The crypt shelf prefab is added twice, facing West and East, each with
            // fillAvailableSpace and a direction tag.
            Add("cryptshelf",new AutoFillableRF(random,libraryProps + "CryptShelfSingle", RoomFeatureType.Prop)
                                 {againstWall = true, fillAvailableSpace = true, facing = WallFacing.West},
                new []{"west"});
            Add("cryptshelf", new AutoFillableRF(random,libraryProps + "CryptShelfSingle", RoomFeatureType.Prop)
                                  {againstWall = true, fillAvailableSpace = true, facing = WallFacing.East},
                new []{"east"});
            // lootChance 30 and trapChance 30, tagged as a clickable quest item.
            Add("mummy",new RoomFeatureDungeon(libraryProps + "Mummy", RoomFeatureType.Prop)
                            {lootChance = 30, trapChance = 30}, new []{"clickable", "quest-item"});

            // Runs five times, i from 0 to 4, adding one melting candle per pass.
            for (var i = 0; i < 5; i++)
            {
                // The literal 0 in front of i + 1 pads the number: i = 0 gives Lit_Candle_01 and i
                // = 4 gives Lit_Candle_05. Raising the bound past 9 would produce names such as
                // Lit_Candle_010.
                Add("candle",new RoomFeatureDungeon(candlesProps + $"Lit_Candle_0{i + 1}", RoomFeatureType.Prop),
                    new []{ "melting" });
            }
            // An AutoFillableRF with a literal path that combines isPhantom, centerItem,
            // againstWall and North facing; tagged column, entrance and crypt.
            Add("arch",new AutoFillableRF(random, "Library/Columns/CryptEntranceArches", RoomFeatureType.Prop)
                           {isPhantom = true, centerItem = true, againstWall = true, facing = WallFacing.North},
                new []{"column", "entrance", "crypt"});
            // The floor web is a PatchyFloorStain with isPhantom; the three wall webs are
            // SpiderWebWallPatch objects facing North, East and West, each with a matching tag.
            Add("spider-web", new PatchyFloorStain(stainsPath + "SpiderWeb_FloorPatch"){isPhantom = true}, new []{"floor"});
            Add("spider-web",new SpiderWebWallPatch(stainsPath + "SpiderWeb_WallPatch")
                                 {facing = WallFacing.North}, new []{"wall", "north"});
            Add("spider-web",new SpiderWebWallPatch(stainsPath + "SpiderWeb_WallPatch")
                                 {facing = WallFacing.East}, new []{"wall", "east"});
            Add("spider-web",new SpiderWebWallPatch(stainsPath + "SpiderWeb_WallPatch")
                                 {facing = WallFacing.West}, new []{"wall", "west"});
        }

        /// <summary>
        /// Adds tombs, person torch paintings, a skull pile, side tables, burial jars, leaning
        /// shields and burial weapon stashes.
        /// </summary>
        void AddTombStuff()
        {
            // The tomb prefab is a WallProp added twice, centred and not. trapChance 50 on both is
            // the highest trapChance set in the class.
            Add("tomb",new AutoFillableRF(random,libraryProps + "Tomb", RoomFeatureType.WallProp)
                           {againstWall = true, centerItem = true, lootChance = 30, trapChance = 50},
                new []{"center", "clickable", "quest-item"});
            Add("tomb",new AutoFillableRF(random,libraryProps + "Tomb", RoomFeatureType.WallProp)
                           {againstWall = true, lootChance = 30, trapChance = 50},
                new[]{"clickable", "quest-item"});
            
            // Four AutoFillableRF torch paintings, numbers 1, 3, 6 and 7, tagged person; the
            // landscape ones in AddBurialChamberStuff are tagged scenic.
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting1", RoomFeatureType.WallProp),
                new []{"person"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting3", RoomFeatureType.WallProp),
                new []{"person"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting6", RoomFeatureType.WallProp),
                new []{"person"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting7", RoomFeatureType.WallProp),
                new []{"person"});
            
            // skull pile
            Add("skull", new RoomFeatureDungeon(libraryProps + "Bones/skull_pile", RoomFeatureType.Prop), new []{"pile"});
            // side table
            Add("table",new AutoFillableRF(random,tableProps + "SmallSideTable1", RoomFeatureType.Prop)
                             {againstWall = true, lootChance = 30}, new []{"side", "small"});
            // Matches the SmallSideTable1 entry above: set against the wall, lootChance 30, tagged
            // side and small.
            Add("table",new AutoFillableRF(random,tableProps + "SmallSideTable2", RoomFeatureType.Prop)
                             {againstWall = true, lootChance = 30}, new []{"side", "small"});
            // Each burial jar prefab, except the fallen ones, is added twice, free-standing and
            // set against the wall. None of them sets lootChance.
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jug_02", RoomFeatureType.Prop),
                new[]{"burial"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jug_02", RoomFeatureType.Prop){againstWall = true},
                new[]{"burial"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_01_Small", RoomFeatureType.Prop),
                new[]{"burial", "small", "collection"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_01_Small", RoomFeatureType.Prop)
                          {againstWall = true}, new[]{"burial", "small", "collection"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_02", RoomFeatureType.Prop),
                new[]{"burial", "small", "collection"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_02", RoomFeatureType.Prop)
                          {againstWall = true}, new[]{"burial", "small", "collection"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_03", RoomFeatureType.Prop),
                new[]{"burial", "small", "collection"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jugs_Preset_03", RoomFeatureType.Prop)
                          {againstWall = true}, new[]{"burial", "small", "collection"});
            // Two fallen jugs add the tag fallen and have no against-wall copy.
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jug_01_Fallen", RoomFeatureType.Prop),
                new[]{"burial", "fallen"});
            Add("jar",new RoomFeatureDungeon(libraryProps + "Jug_03_Fallen", RoomFeatureType.Prop),
                new[]{"burial", "fallen"});
            // Three leaning shields, small, medium and large, all set against the wall and tagged
            // shield and leaning.
            Add("weapon", new RoomFeatureDungeon(weaponProps + "LeaningShieldSmall", RoomFeatureType.Prop){againstWall = true}, new []{ "shield", "leaning" });
            Add("weapon",new RoomFeatureDungeon(weaponProps + "LeaningShieldMedium", RoomFeatureType.Prop)
                             {againstWall = true}, new []{ "shield", "leaning" });
            Add("weapon",new RoomFeatureDungeon(weaponProps + "LeaningShieldLarge", RoomFeatureType.Prop)
                             {againstWall = true}, new []{ "shield", "leaning" });
            // weapon stash
            Add("weapon", new AutoFillableRF(random,weaponProps + "Burial_Weapons_Stash_Bow", RoomFeatureType.Prop)
                              {lootChance = 30, trapChance = 30},
                new []{ "burial", "stacking", "stacking-left", "stacking-right" });
            // Six weapon stashes in all, counting the bow stash just above: bows, swords and red
            // and blue staffs. Each has lootChance 30, trapChance 30 and the same four tags.
            Add("weapon", new AutoFillableRF(random,weaponProps + "Burial_Weapons_Stash_Bow2", RoomFeatureType.Prop)
                              {lootChance = 30, trapChance = 30},
                new []{ "burial", "stacking", "stacking-left", "stacking-right" });
            Add("weapon",new AutoFillableRF(random,weaponProps + "Burial_Weapons_Stash_Sword", RoomFeatureType.Prop)
                             {lootChance = 30, trapChance = 30},
                new []{ "burial", "stacking", "stacking-left", "stacking-right" });
            Add("weapon",new AutoFillableRF(random,weaponProps + "Burial_Weapons_Stash_Sword1", RoomFeatureType.Prop)
                             {lootChance = 30, trapChance = 30},
                new []{ "burial", "stacking", "stacking-left", "stacking-right" });
            Add("weapon",new AutoFillableRF(random,weaponProps + "Burial_Weapons_Stash_Staff_Red", RoomFeatureType.Prop)
                             {lootChance = 30, trapChance = 30},
                new []{ "burial", "stacking", "stacking-left", "stacking-right" });
            Add("weapon",new AutoFillableRF(random,weaponProps + "Burial_Weapons_Stash_Staff_Blue", RoomFeatureType.Prop)
                             {lootChance = 30, trapChance = 30},
                new []{ "burial", "stacking", "stacking-left", "stacking-right" });
        }

        /// <summary>
        /// Adds ten scenic landscape torch paintings and a sarcophagus.
        /// </summary>
        void AddBurialChamberStuff()
        {
            
            // The landscape numbers used are 1, 2, 5, 6, 7, 9, 10, 11, 15 and 16; each is an
            // AutoFillableRF WallProp tagged scenic.
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape1", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape2", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape5", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape6", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape7", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape9", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape10", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape11", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape15", RoomFeatureType.WallProp),
                new []{"scenic"});
            Add("torch-painting", new AutoFillableRF(random,wallCoverings + "Paintings/TorchPainting_Landscape16", RoomFeatureType.WallProp),
                new []{"scenic"});
            // Set against the wall with lootChance 30 and trapChance 30, tagged stacking,
            // clickable and quest-item.
            Add("sarcophagus", new AutoFillableRF(random,libraryProps + "Sarcophagus", RoomFeatureType.Prop)
                               {
                                   againstWall = true, lootChance = 30, trapChance = 30
                               },
                new []{"stacking", "clickable", "quest-item"});
        }
        
        /// <summary>
        /// Static, so one list serves every DungeonRaceHuman instance. It holds the four values 0,
        /// 90, 180 and 270, and both the tavern table and the kitchen table are given this same
        /// list object.
        /// </summary>
        private static List<float> cardinalAngles =
            new List<float>{0f, 90f, 180f, 270f};
    }
}
