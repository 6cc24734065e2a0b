/*
 * Lists the categories a log line can be filed under. The members carry no explicit values, so
 * each one's number is its position counted from 0: AI is 0, AImain is 1, ARCHMAGE is 2. Names
 * that differ only in case or plural, such as Quest, Quests and quest, are separate members.
 */
namespace Defiance
{
    /// <summary>
    /// The part of the game a log line comes from; DLogger writes it into the line's tags.
    /// </summary>
    public enum ProcessTag
    {
        /// <summary>
        /// Inserting, removing or reordering a member shifts the number of every member after it,
        /// so anything that stores these as numbers would read them back as different tags.
        /// </summary>
        AI, AImain, ARCHMAGE, ARCHMAGE_ENGINE, Animation, Announcements, Archmage, Archopedia, Attribute, Audio,
        Battle, BattleGenerator, Buff, BugReporter, Bugtest, Building, Buildings, Character,
        CharacterMoneyIssues, CharacterVerbs, Combat, CombatEngine, Console, ContentPipeline, Conversation,
        Dangerous, Data, DataLoading, DataMigration, DataStructure, Defiance, DelveMap, Design, Dungeon,
        EXCEPTION, Editor, EditorTool, Elements, EncounterBard, EncounterSystem, Environment, EventMaster,
        Facts, File, FileIO, Financial, FlowController, Game, General, Generation, Generator, Graphics,
        GreatPeopleSim, Heroes, HighlightRoom, IdGeneration, Initialization, InputMap, Interaction, Inventory,
        InventorySystem, Item, Items, Leak, LegacySave, Loading, LoadingData, LocationCreation, Locations, Map,
        Marketplace, Misc, MissingVariable, ModdingSupport, Music, NPC, NPCResponse, NPCs, NarrationEngine,
        Network, NoMessage, NotPossible, Pathfinding, Pool, Portrait, ProcGen, Quest, QuestSystem, Quests,
        Queue, RECORDING, Races, Realm, RefillableCache, Relationships, Resources, RoomUnityRendering, SOUND,
        Save, SaveSystem, Scene, SceneCombat, SceneManagement, Settlements, Sim, SimReport, Simulation,
        Simulators, Stats, Steam, SubjectNoun, System, Temp, Templates, Testing, Text, TextGen, TextGeneration,
        Thread, Trade, TravelSystem, UI, UNIT_TESTING_2021, Unexpected, Unknown, Utilities, View,
        WORLD_GENERATION, Window, Windows, World, WorldGen, WorldGeneration, analytics, building, camera_system,
        dungeons, economy, generation, level, magic, menu, quest, save_load, town, world
    }
}
