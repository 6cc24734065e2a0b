/*
 * Holds the path strings for the development menu entries as public constants, grouped by tool
 * area into nested classes under DevMenu. Each path is split into menu levels by slashes. The
 * nested classes only scope the constants, so several groups can each declare a Window without
 * clashing. Because the values are const, the compiler copies them into the code that uses them,
 * which lets them serve as attribute arguments; that code must be recompiled after a path changes.
 */
namespace Archmage
{
    /// <summary>
    /// DevMenu has no members of its own; a path is reached through its group, as in
    /// DevMenu.Dungeon.Window.
    /// </summary>
    public class DevMenu
    {
        #region SceneLoader
        //================================================================
        // SCENE LOADER

        public class SceneLoader
        {
            /// <summary>
            /// The four Launch Into entries share one submenu and differ in label and in the
            /// trailing %0 to %3. Unity menu paths read a trailing % plus a key as a Ctrl/Cmd
            /// shortcut, so editing that suffix changes the key binding rather than the visible
            /// label.
            /// </summary>
            public const string LaunchTitle = "Archmage/Launch Into.../Title Screen %0";
            public const string StartNewGameSimple = "Archmage/Launch Into.../New Game (Simple) %1";
            public const string StartNewGameFull = "Archmage/Launch Into.../New Game (Full) %2";
            public const string ContinueGame = "Archmage/Launch Into.../Continue Game %3";
            /// <summary>
            /// Window has no shortcut suffix, so it sits in the same submenu with no key binding.
            /// </summary>
            public const string Window = "Archmage/Launch Into.../EditorWindow";
        }

        #endregion // >> SceneLoader

        #region Combat
        // ================================================================
        // COMBAT-RELATED TOOLS

        public class Combat
        {
            /// <summary>
            /// Here (Shift + 1) and (Shift + C) are plain label text, not the %/# shortcut form
            /// used in other groups.
            /// </summary>
            public const string LoadBattleSetup = "Archmage/Combat/Load Battle Setup (Shift + 1)";
            public const string EmptyBattlefield = "Archmage/Combat/Empty Battlefield (Shift + C)";
            public const string Window = "Archmage/Combat/Combat Tools";
        }

        #endregion // >> Combat

        #region DLogger
        // ================================================================
        // DLOGGER

        public class DLoggerMenuItems
        {
            public const string RefreshSettings = "Archmage/DLogger/Refresh Settings";
            public const string TestZippingLogs = "Archmage/DLogger/Test Zipping Logs Together";
            public const string Console = "Archmage/DLogger/Console";
            public const string Settings = "Archmage/DLogger/Settings";
        } 

        #endregion // >> DLogger

        #region World Generation
        // ================================================================
        // WORLD GENERATION

        public class WorldGen
        {
            public const string SkipUnneccessarySlowdown = "Archmage/WorldGen/Skip Unneccessary Slowdown";
        }

        #endregion // >> World Generation

        #region Dungeon
        // ================================================================
        // DUNGEON DEV TOOLS

        public class Dungeon
        {
            public const string Window = "Archmage/Dungeon/DunGen";
            public const string TagQueryWindow = "Archmage/Dungeon/TagQuery";
            public const string FindMissingMaterials = "Archmage/Dungeon/Find missing materials";
            /// <summary>
            /// %#l and %#c combine % for Ctrl/Cmd with # for Shift, so both toggles carry a
            /// Ctrl/Cmd+Shift shortcut.
            /// </summary>
            public const string ToggleDunGenLogs = "Archmage/Dungeon/Toggle DunGen Log File Generation %#l";
            public const string ToggleDungeonCombat = "Archmage/Dungeon/Toggle Combat %#c";
        }

        #endregion // >> Dungeon

        #region Data
        // ================================================================
        // DATA (apply to designer database)

        public class Quest
        {
            /// <summary>
            /// The spawn and finish paths add a Spawn or Finish level under Archmage/Quests, while
            /// GetActiveRelics stays one level higher.
            /// </summary>
            public const string GetActiveRelics = "Archmage/Quests/Get Active Quest Relic";
            public const string SpawnDestroyLair = "Archmage/Quests/Spawn/ProblemLair";
            public const string SpawnMayorKillX = "Archmage/Quests/Spawn/ProblemMayorKillX";
            public const string CompleteDestroyLair = "Archmage/Quests/Finish/ProblemLair";
            public const string CompleteMayorKillX = "Archmage/Quests/Finish/ProblemMayorKillX";
            public const string CompleteInvestigateSuccess = "Archmage/Quests/Finish/ProblemMayorInvestigate - Success";
            public const string CompleteInvestigateFail = "Archmage/Quests/Finish/ProblemMayorInvestigate - Fail";
        }

        /// <summary>
        /// Data shares the region with Quest, but its paths go under a separate Design Data
        /// submenu.
        /// </summary>
        public class Data
        {
            public const string RefreshJSON = "Archmage/Design Data/Refresh from JSON";
            public const string UpdateJSON = "Archmage/Design Data/Update JSON Formatting";
        }

        #endregion // >> Data
        
        #region TextGen
        // ================================================================
        // TEXT GENERATION

        public class TextGen
        {
            public const string Test = "Archmage/TextGen/TextGenerator Test";
            public const string CustomStory = "Archmage/TextGen/TextGenerator Custom Story";
            public const string Window = "Archmage/TextGen/Window";
        } 

        #endregion // >> TextGen
        
        #region NPC Generation

        public class NPCs
        {
            public const string RecalculatePortraits = "Archmage/NPCs/Recalculate Portraits";
        }

        #endregion // >> NPCs

        #region Misc Tools

        public class Misc
        {
            public const string DataReportsWindow = "Archmage/Misc/Data Reports";
            public const string SearchAllTextFields = "Archmage/Misc/Search All Text Fields";
            public const string SequencerWindow = "Archmage/Misc/Sequencer";
        }

        #endregion // >> Misc Tools
        
        #region Code Generation

        public class CodeGeneration
        {
            /// <summary>
            /// All four code generation paths share one submenu and differ only in the label after
            /// the last slash.
            /// </summary>
            public const string GenerateAll = "Archmage/Code Generation/Regenerate All Code";
            public const string DeleteAll = "Archmage/Code Generation/Delete Generated Code";
            public const string GenerateDesignDataCode = "Archmage/Code Generation/Regenerate Design Data Code";
            public const string GenerateObjectDataAccessCode = "Archmage/Code Generation/Regenerate Object Data Access Code";
        }
        #endregion
    }
}
