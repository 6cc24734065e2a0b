/*
 * Queues the steps that clear the previous game's static state and then load a save folder into
 * the game's subsystems, each as a labelled asynchronous action on a LoadActionQueue. Load creates
 * one GameLoader holding the save path, folder and rename flag that every step reads, then adds
 * the steps. A typical step waits briefly, then reads one JSON file under savePath plus saveFolder
 * and hands its text to a subsystem's static Load method. Some files are optional and are skipped
 * or replaced by a fresh start when absent, while others are read unconditionally. The last real
 * steps link the loaded data together and remove stale world data.
 */
using System.IO;
using System.Threading.Tasks;
using Archmage.BuffSystem;
using Archmage.ChunkyMageTower;
using Archmage.Combat;
using Archmage.Combat.UI;
using Archmage.Creatures;
using Archmage.DataStructure;
using Archmage.DynamicDialogue;
using Archmage.Legacy;
using Archmage.NPCs;
using Archmage.Stats;
using Archmage.UI;
using UnityEngine;
using Game = Archmage.Game;
using System;
using Archmage.GameStats;
using Archmage.ItemSystem;

namespace Archmage.GameSaveSystems
{
    public class GameLoader
    {
        /// <summary>
        /// The save root, folder and file-name constant are joined by plain concatenation with no
        /// separator added. With savePath "Saves/" and saveFolder "Slot1/", each file is looked up
        /// as "Saves/Slot1/" followed by the constant.
        /// </summary>
        private string savePath;
        private string saveFolder;
        /// <summary>
        /// Passed unchanged to GameSaveSystem.Load as its updateFileName argument.
        /// </summary>
        private bool updateFileName;

        /// <summary>
        /// Nothing is disposed or read here. The steps only run when the queue invokes the lambdas,
        /// and since every lambda captures gl, they all share the three fields set below.
        /// </summary>
        public static GameLoader Load(LoadActionQueue queue, string _savePath, string saveFolder, bool _updateFileName = false)
        {
            GameLoader gl = new GameLoader();
            gl.savePath = _savePath;
            gl.saveFolder = saveFolder;
            gl.updateFileName = _updateFileName;
            
            queue.Add(() => { return gl.FakeDelay(delay: 100); } , message: "Warming Up CPU");
            queue.Add(() => { return gl.FakeDelay(delay: 400); } , message: "Inspiring RAM");
            queue.Add(() => { return gl.FakeDelay(delay: 200); } , message: "Checking Pixel Morale");
            // Disposal is queued ahead of every load step, since DisposeAll clears Creatures,
            // StatsManagers, Dungeons, MageTowers, Spells and the other subsystems that the later
            // steps fill.
            queue.Add(() => { return gl.DisposePreviousGame(); } , message: "Early Disposal");
            queue.Add(() => { return gl.LoadBuffsManagers(); } , message: "Loading Buffs Managers");
            queue.Add(() => { return gl.LoadInventories(); } , message: "Loading Inventories");
            queue.Add(() => { return gl.LoadStatsManagers(); } , message: "Loading Stats Managers");
            queue.Add(() => { return gl.LoadCreatures(); } , message: "Loading Creatures");
            queue.Add(() => { return gl.Start(); },  message: "Loading the game save file");
            queue.Add(() => { return gl.LoadGameStatsTracker(); }, message: "Loading Game Stats Tracker");
            queue.Add(() => { return gl.LoadSpells(); }, message: "Loading Spells");
            queue.Add(() => { return gl.LoadMageTowers(); }, message: "Loading Mage Towers");
            queue.Add(() => { return gl.LoadTowerPlaylists(); }, message: "Loading Tower Playlists");
            queue.Add(() => { return gl.ParseDungeons(); }, message: "Parsing Dungeons");
            queue.Add(() => { return gl.LoadLegacyManager(); }, message: "Loading Legacy Manager");
            queue.Add(() => { return gl.LoadLegacyActivityManager(); }, message: "Loading Legacy Activity Manager");
            queue.Add(() => { return gl.LoadRivalLegacyManagers(); }, message: "Loading Rival Legacy Managers");
            queue.Add(() => { return gl.LoadTopicTrackers(); }, message: "Loading Topic Trackers");
            queue.Add(() => { return gl.PostLoadingHookup(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.PostLoadingDataCleanup(); }, message: "Cleaning up bad data");
            // These repeated steps each wait 10 ms and load nothing.
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");
            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up");

            queue.Add(() => { return gl.ParseNothing(); }, message: "Hooking Things Up done");
            return gl;
        }

        /// <summary>
        /// Waits the given number of milliseconds and does nothing else.
        /// </summary>
        private async Task FakeDelay(int delay = 100)
        {
            await Task.Delay(millisecondsDelay: delay);
        }

        private async Task Start()
        {
            // Like the other steps, this awaits a short Task.Delay before doing synchronous work.
            // The method therefore hands an incomplete task back to the queue first, and the work
            // runs in the continuation.
            await Task.Delay(millisecondsDelay: 10);
            GameSaveSystem.Load(basePath: savePath, folderName: saveFolder, updateFileName: updateFileName);
        }

        /// <summary>
        /// Waits 600 ms and clears every subsystem through DisposeAll. It then forces a full
        /// garbage collection and runs Unity's incremental collector with a time slice of 10000
        /// nanoseconds, so the old session's objects are collected before new ones are loaded.
        /// </summary>
        private async Task DisposePreviousGame()
        {
            await Task.Delay(millisecondsDelay: 600);
            DisposeAll();
            GC.Collect();
            UnityEngine.Scripting.GarbageCollector.CollectIncremental(10000ul);
        }

        /// <summary>
        /// Public and static, so it can also be called on its own without queuing a load. Closing
        /// the session comes first. After that, each call clears one subsystem's static data.
        /// </summary>
        public static void DisposeAll()
        {
            // The last game's parts that listen for the life of its session (its letters,
            // knowledge, reading list, dungeons) stop with it.
            ApplicationMaster.Instance.CloseSession();
            Lairs.Dispose();
            Dungeons.Dispose();
            StatsManagers.DisposeInstances();
            Creatures.Creatures.DisposeInstances();
            BuffManagers.DisposeInstances();
            Inventories.DisposeInstances();
            JobDataCache.DisposeInstances();
            LegacyManager.DisposeInstances();
            RivalLegacyManager.DisposeInstances();
            GameStatsTracker.DisposeInstances();
            LegacyActivityManager.DisposeInstances();
            Characters.Dispose();
            Items.DisposeInstances();
            Buffs.DisposeInstances();
            Facts.ResetFactsData();
            MageTowers.Dispose();
            Spells.DisposeInstances();
            UIElementManager.Dispose();
            WindowContainer.Dispose();
            WindowContainerOverlay.Dispose();
            GraphicBattleObjectManager.DisposeInstances();
            BattleObjectManager.DisposeInstances();
            BattleBuffManager.DisposeInstances();
            EnemyAbilityManager.DisposeInstances();
            SystemConversation.Instance.Dispose();
            TriggerManager.DisposeActiveTriggers();
        }
        

        private async Task LoadMageTowers()
        {
            await Task.Delay(millisecondsDelay: 10);

            // A missing file is skipped, leaving the subsystem as DisposeAll left it. File.Exists
            // also returns false for a null or invalid path, or one the process may not read.
            var mageTowersFilePath = $"{savePath}{saveFolder}{GameSaveSystem.MageTowersFile}";
            if (File.Exists(path: mageTowersFilePath) == true)
            {
                MageTowers.Load(json: await File.ReadAllTextAsync(path: mageTowersFilePath));
            }
        }

        private async Task LoadSpells()
        {
            await Task.Delay(millisecondsDelay: 10);

            var spellsFilePath = $"{savePath}{saveFolder}{GameSaveSystem.SpellsFile}";
            if (File.Exists(path: spellsFilePath) == true)
            {
                Spells.Load(json: await File.ReadAllTextAsync(path: spellsFilePath));
            }
        }


        private async Task LoadTowerPlaylists()
        {
            await Task.Delay(millisecondsDelay: 10);

            var mageTowerPlaylistFilePath = $"{savePath}{saveFolder}{GameSaveSystem.MageTowerPlaylistFile}";
            if (File.Exists(path: mageTowerPlaylistFilePath) == true)
            {
                TowerPlaylistController.Load(json: await File.ReadAllTextAsync(path: mageTowerPlaylistFilePath));
            }
        }

        private async Task LoadCreatures()
        {
            await Task.Delay(millisecondsDelay: 10);
            // There is no existence check here. A missing creatures file makes
            // File.ReadAllTextAsync throw FileNotFoundException, so the step fails instead of
            // being skipped. The stats managers and dungeon files below are read the same way.
            Creatures.Creatures.Load(json: await File.ReadAllTextAsync(path: $"{savePath}{saveFolder}{GameSaveSystem.CreaturesFile}"));
        }

        private async Task LoadLegacyManager()
        {
            await Task.Delay(millisecondsDelay: 10);
            var filePath = $"{savePath}{saveFolder}{GameSaveSystem.LegacyManagersFile}";

            if (File.Exists(path: filePath) == false)
            {
                Debug.Log(message: "No legacies found for this save file.");
                return;
            }

            LegacyManager.Load(json: await File.ReadAllTextAsync(path: filePath));
        }

        private async Task LoadLegacyActivityManager()
        {
            await Task.Delay(millisecondsDelay: 10);

            var filePath = $"{savePath}{saveFolder}{GameSaveSystem.LegacyActivityManagerFile}";
            if (File.Exists(path: filePath) == false)
            {
                Debug.Log(message: "No Legacy Activity Manager found for this save file.");
                return;
            }

            LegacyActivityManager.Load(json: await File.ReadAllTextAsync(path: filePath));
        }

        private async Task LoadRivalLegacyManagers()
        {
            await Task.Delay(millisecondsDelay: 10);

            var filePath = $"{savePath}{saveFolder}{GameSaveSystem.RivalLegacyManagersFile}";
            if (File.Exists(path: filePath) == false)
            {
                Debug.Log(message: "No previous rival legacies found for this save file. Starting afresh with current save data.");
                // Unlike the other optional files, a missing rival file does not leave its
                // subsystem empty. Rival data is initialised through
                // InitializeFromSaveBeforeLegacies, after the earlier steps in the queue have
                // loaded the rest of the save.
                RivalLegacyManager.InitializeFromSaveBeforeLegacies();
                return;
            }

            RivalLegacyManager.Load(json: await File.ReadAllTextAsync(path: filePath));
        }

        private async Task LoadGameStatsTracker()
        {
            await Task.Delay(millisecondsDelay: 10);

            var filePath = $"{savePath}{saveFolder}{GameSaveSystem.GameStatsTrackerFile}";
            if (File.Exists(path: filePath) == false)
            {
                Debug.Log(message: "No Game Stats Tracker found for this save file. Starting afresh.");
                return;
            }

            GameStatsTracker.Load(json: await File.ReadAllTextAsync(path: filePath));
        }

        private async Task LoadStatsManagers()
        {
            await Task.Delay(millisecondsDelay: 10);
            StatsManagers.Load(json: await File.ReadAllTextAsync(path: $"{savePath}{saveFolder}{GameSaveSystem.StatsManagersFile}"));
        }
        
        private async Task LoadBuffsManagers()
        {
            await Task.Delay(millisecondsDelay: 10);
        }

        private async Task LoadInventories()
        {
            await Task.Delay(millisecondsDelay: 10);
        }

        private async Task LoadTopicTrackers()
        {
            await Task.Delay(millisecondsDelay: 10);

            var filePath = $"{savePath}{saveFolder}{GameSaveSystem.TopicTrackersFile}";
            if (File.Exists(path: filePath) == false)
            {
                Debug.Log(message: "No Topic Tracker found for this save file. Starting afresh.");
                return;
            }

            DynamicTopicTracker.Load(json: await File.ReadAllTextAsync(path: filePath));
        }

        private async Task ParseDungeons()
        {
            await Task.Delay(millisecondsDelay: 10);
            Dungeons.Load(json: await File.ReadAllTextAsync(path: $"{savePath}{saveFolder}{GameSaveSystem.DungeonFile}" ));

        }

        /// <summary>
        /// Queued after every file step, so each call here runs once all the loads above have been
        /// queued ahead of it. Dungeons.PostLoadActions runs after the Creatures, StatsManagers and
        /// GameSaveSystem hookups.
        /// </summary>
        private async Task PostLoadingHookup()
        {
            await Task.Delay(millisecondsDelay: 10);
            Creatures.Creatures.PostLoadingHookup();
            StatsManagers.PostLoadingHookup();
            GameSaveSystem.PostLoading();
            
            Dungeons.PostLoadActions();
        }

        private async Task PostLoadingDataCleanup()
        {
            await Task.Delay(millisecondsDelay: 10);
            // Reads Game.Instance.world. If either is null at this point, these calls throw
            // NullReferenceException.
            Game.Instance.world.RemoveResourcesFromTownHexes();
            Game.Instance.world.RemoveDestroyedLairDecorations();
        }

        private async Task ParseNothing()
        {
            await Task.Delay(millisecondsDelay: 10);
        }
    }
}
