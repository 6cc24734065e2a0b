using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Archmage.ChunkyMageTower;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage.GameSaveSystems
{
    /// <summary>
    /// Queues a save as ordered steps on a LoadActionQueue; each step runs only when the queue
    /// reaches it, so fields set by one step are read by later ones.
    /// </summary>
    public class GameSaver
    {
        private Game game;
        private string savePath;
        private string saveFolder;

        private static string tempSaveFolder = "/Temp";

        public const bool PrettyPrintJson = true;

        public static event Action OnBeforeSaving;
        public static event Action OnAfterSaving;
        public static TaskCompletionSource<bool> saveTaskCompletionSource;

        public static bool isSaveSystemRunning = false;

        GameSaveHeader header;
        private Dictionary<ulong, Defiance.SaveSystem.BaseDataRow> rowsCopy;
        private bool legacySaveFailed;

        public static GameSaver Save(LoadActionQueue queue, Game _game, string _savePath, string _saveFolder)
        {
            UnityEngine.Debug.Log("Saving to: " + _saveFolder);

            var gl = new GameSaver();
            gl.game = _game;
            gl.savePath = _savePath;
            gl.saveFolder = _saveFolder;

            queue.Add(()=> gl.FakeDelay(100), "Warming Up CPU");
            queue.Add(()=> gl.FakeDelay(400), "Inspiring RAM");
            queue.Add(()=> gl.FakeDelay(200), "Checking Pixel Morale");

            // If a save is already in flight, this request only waits on the running save's
            // completion source and writes nothing of its own.
            if (isSaveSystemRunning)
            {
                queue.Add(WaitForSaving, "Saving");
                return gl;
            }

            // Set as soon as the save is queued, so a second save during the warm-up steps sees it.
            isSaveSystemRunning = true;
            // A fresh source per save; requests queued while this save runs await this instance.
            saveTaskCompletionSource = new TaskCompletionSource<bool>();

            queue.Add(()=> gl.FakeDelay(20), "Before Saving");
            queue.Add(()=> gl.BeforeSave(), "Before Saving");
            queue.Add(()=> gl.FakeDelay(20), "Saving Legacy Save System");
            // SerializeLegacy must precede SaveLegacy: it fills header and rowsCopy, which
            // SaveLegacy writes out.
            queue.Add(gl.SerializeLegacy, "Save Legacy Save System");
            queue.Add(()=> gl.FakeDelay(20), "Saving Legacy");
            queue.Add(gl.SaveLegacy, "Saving Legacy");
            // The per-system files go into the same temp folder SaveLegacy creates, so they must
            // come after it. SaveStep marks the save failed if one of them throws.
            queue.Add(()=> gl.FakeDelay(20), "Saving Dungeons");
            queue.Add(()=> gl.SaveStep(gl.SaveDungeons), "Saving Dungeons");
            queue.Add(()=> gl.FakeDelay(20), "Saving Creatures");
            queue.Add(()=> gl.SaveStep(gl.SaveCreatures), "Saving Creatures");
            queue.Add(()=> gl.FakeDelay(20), "Saving Legacy Manager");
            queue.Add(()=> gl.SaveStep(gl.SaveLegacyManagers), "Saving Legacy Manager");
            queue.Add(()=> gl.FakeDelay(20), "Saving Legacy Activity Manager");
            queue.Add(()=> gl.SaveStep(gl.SaveLegacyActivityManager), "Saving Legacy Activity Manager");
            queue.Add(()=> gl.FakeDelay(20), "Saving Rival Legacy Manager");
            queue.Add(()=> gl.SaveStep(gl.SaveRivalLegacyManagers), "Saving Rival Legacy Manager");
            queue.Add(()=> gl.FakeDelay(20), "Saving Stats Managers");
            queue.Add(()=> gl.SaveStep(gl.SaveStatsManagers), "Saving Stats Managers");
            queue.Add(()=> gl.FakeDelay(20), "Saving Game Stats Tracker");
            queue.Add(()=> gl.SaveStep(gl.SaveGameStatsTracker), "Saving Game Stats Tracker");
            queue.Add(()=> gl.FakeDelay(20), "Saving Mage Towers");
            queue.Add(()=> gl.SaveStep(gl.SaveMageTowers), "Saving Mage Towers");
            queue.Add(()=> gl.FakeDelay(20), "Saving Spells");
            queue.Add(()=> gl.SaveStep(gl.SaveSpells), "Saving Spells");
            queue.Add(()=> gl.FakeDelay(20), "Saving Tower Playlists");
            queue.Add(()=> gl.SaveStep(gl.SaveTowerPlaylists), "Saving Tower Playlists");
            queue.Add(()=> gl.FakeDelay(20), "Saving Topic Trackers");
            queue.Add(()=> gl.SaveStep(gl.SaveTopicTrackers), "Saving Topic Trackers");
            queue.Add(()=> gl.FakeDelay(20), "Inform Serialization Finished");
            queue.Add(gl.SerializationFinished, "Inform Serialization Finished");
            // The move must follow every write step, since it replaces the slot folder with
            // whatever the temp folder holds at that moment.
            queue.Add(()=> gl.FakeDelay(20), "Moving Files");
            queue.Add(gl.MoveFilesFromTemp, "Moving Files");
            queue.Add(()=> gl.FakeDelay(20), "Inform Save Finished");
            // SaveFinished clears isSaveSystemRunning and completes the waiters; the queue logs a
            // step that throws and goes on, so it runs after a failed step too.
            queue.Add(gl.SaveFinished, "Inform Save Finished");
            queue.Add(()=> gl.FakeDelay(20), "Inform Save Finished");
            return gl;

        }

        private async Task FakeDelay(int delay = 100)
        {
            await Task.Delay(delay);
        }






        // Preserialization Begin
        private async Task BeforeSave()
        {
            OnBeforeSaving?.Invoke();

            await Task.Delay(400);
        }
        // Preserialization End

        // Read-only Serialization Start
        private async Task SerializeLegacy()
        {
            var watch = new Stopwatch();
            watch.Start();




            // ---- Serialization Part 1 : Game Save and Data Rows ----

            // This creates all of the save rows
            header = new GameSaveHeader();
            header.SetHeaderInfo(game, new GameDifficultySettings(), saveFolder);

            // Clear save data
            GameSaveSystem.lastId = 0;
            GameSaveSystem.rows = new Dictionary<ulong, Defiance.SaveSystem.BaseDataRow>();
            GameSaveSystem.visitedObjects = new DataRowDictionary();


            game.CreateDataRow();
            // Keeps a reference to the table just built, so SaveLegacy writes these rows even if
            // the static field is reassigned later.
            rowsCopy = GameSaveSystem.rows;


            watch.Stop();
            UnityEngine.Debug.Log($"Time to complete data row creation: {watch.ElapsedMilliseconds} ms");

            WindowNotificationPanel.AddNotice("Game Saved", true);

        }
        // Read-only Serialization End






        // Read-write Save File Start
        private async Task SaveLegacy()
        {
            // An already-completed source, so this await finishes at once; SaveFinished later
            // replaces it with a pending one.
            coroutineTaskCompleted = new TaskCompletionSource<bool>(); 
            coroutineTaskCompleted.SetResult(true);
            await coroutineTaskCompleted.Task;





            var watch = new Stopwatch();
            watch.Start();

            try
            {
                Directory.CreateDirectory(savePath);
                // All files are first written under savePath plus "/Temp"; the slot folder is
                // touched only by MoveFilesFromTemp.
                var fullSavePath = savePath + tempSaveFolder;
                Directory.CreateDirectory(fullSavePath);



                // save all data rows to save file
                var globalSerializationSettings = GameSaveSystem.GetSerializer();
                await using (FileStream stream = File.Create(fullSavePath + GameSaveSystem.InfoFile))
                await using (StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8, 4096, true))
                using (JsonWriter writer = GameSaveSystem.GetJsonTextWriter(streamWriter))
                {
                    // The info file holds only the header and the main file holds the row table;
                    // both are opened before either is closed.
                    globalSerializationSettings.Serialize(writer, header, typeof(GameSaveHeader));
                    await using (FileStream stream2 = File.Create(fullSavePath + GameSaveSystem.MainFile))
                    await using (StreamWriter streamWriter2 = new StreamWriter(stream2, Encoding.UTF8, 4096, true))
                    using (JsonWriter writer2 = GameSaveSystem.GetJsonTextWriter(streamWriter2))
                    {
                        globalSerializationSettings.Serialize(writer2, rowsCopy, typeof(Dictionary<ulong, Defiance.SaveSystem.BaseDataRow>));
                    }
                }

            }
            catch (Exception e)
            {
                Defiance.DLogger.Error(415, e.ToString(), Defiance.ProcessTag.FileIO);
                legacySaveFailed = true;
                isSaveSystemRunning = false;
                saveTaskCompletionSource.SetResult(true);
            }

            watch.Stop();
            Player.Log($"Finished Saving: {watch.ElapsedMilliseconds} ms");
        }

        // A per-system step that throws marks the save failed, so MoveFilesFromTemp keeps the
        // slot's previous save instead of one without that system's file.
        private async Task SaveStep(Func<Task> step)
        {
            try
            {
                await step();
            }
            catch
            {
                legacySaveFailed = true;
                throw;
            }
        }

        private async Task SaveDungeons()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Dungeons.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.DungeonFile, content);
        }

        private async Task SaveCreatures()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.Creatures.Creatures.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.CreaturesFile, content);
        }

        private async Task SaveLegacyManagers()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.Legacy.LegacyManager.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.LegacyManagersFile, content);
        }

        private async Task SaveLegacyActivityManager()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.Legacy.LegacyActivityManager.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.LegacyActivityManagerFile, content);
        }

        private async Task SaveRivalLegacyManagers()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.Legacy.RivalLegacyManager.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.RivalLegacyManagersFile, content);
        }

        private async Task SaveGameStatsTracker()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.GameStats.GameStatsTracker.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.GameStatsTrackerFile, content);
        }

        private async Task SaveStatsManagers()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.Stats.StatsManagers.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.StatsManagersFile, content);
        }

        private async Task SaveMageTowers()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = MageTowers.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.MageTowersFile, content);
        }

        private async Task SaveSpells()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Spells.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.SpellsFile, content);
        }

        private async Task SaveTowerPlaylists()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = TowerPlaylistController.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.MageTowerPlaylistFile, content);
        }

        private async Task SaveTopicTrackers()
        {
            // Need to wait a frame to make sure legacy object gets registered
            await Task.Delay(10);
            var content = Archmage.DynamicDialogue.DynamicTopicTracker.Save(true);
            await File.WriteAllTextAsync(savePath + tempSaveFolder + GameSaveSystem.TopicTrackersFile, content);
        }

        private async Task SerializationFinished()
        {
        }

        private async Task MoveFilesFromTemp()
        {
            // The slot path is savePath + saveFolder with no separator added, so saveFolder must
            // start with one, as tempSaveFolder does.
            var fullSavePath = savePath + saveFolder;
            if (legacySaveFailed)
            {
                return;
            }
            var oldSavePath = fullSavePath + "_Old";
            if (Directory.Exists(fullSavePath))
            {
                // Directory.Move fails if the destination exists, so the old slot is moved aside
                // first and removed only once the new one is in place.
                if (Directory.Exists(oldSavePath))
                {
                    Directory.Delete(oldSavePath, true);
                }
                Directory.Move(fullSavePath, oldSavePath);
            }
            try
            {
                Directory.Move(savePath + tempSaveFolder, fullSavePath);
            }
            catch
            {
                if (Directory.Exists(oldSavePath))
                {
                    Directory.Move(oldSavePath, fullSavePath);
                }
                throw;
            }
            if (Directory.Exists(oldSavePath))
            {
                Directory.Delete(oldSavePath, true);
            }



            // Settings are updated only after the move succeeds, so they point at a slot that now
            // exists.
            ApplicationMaster.Instance.Settings.lastGamePlayedFileName = saveFolder;
            ApplicationMaster.Instance.Settings.lastLoadedFilePath = fullSavePath;
            ApplicationMaster.Instance.Settings.Save();
        }

        private async Task SaveFinished()
        {
            coroutineTaskCompleted = new TaskCompletionSource<bool>(); 
            // The callbacks run as a coroutine on ApplicationMaster, which is a Unity object; this
            // task completes when the coroutine sets the source.
            ApplicationMaster.Instance.StartCoroutine(TriggerPostSavingCallbacks());
            await coroutineTaskCompleted.Task;
        }

        public TaskCompletionSource<bool> coroutineTaskCompleted;

        IEnumerator TriggerPostSavingCallbacks()
        {
            isSaveSystemRunning = false;
            // TrySetResult, since SaveLegacy may already have completed this source on failure.
            saveTaskCompletionSource.TrySetResult(true);

            OnAfterSaving?.Invoke();
            // Handlers are cleared after one run, so OnAfterSaving subscribers fire once per
            // subscription.
            OnAfterSaving = null;
            coroutineTaskCompleted.SetResult(true);
            yield return null;
        }



        // Read-write Save File End















        public static async Task WaitForSaving()
        {
            await saveTaskCompletionSource.Task;
        }
    }
}
