/*
 * Saves and loads a game as a folder of JSON files keyed by numeric object ids, and lists, sorts
 * and prunes those folders. Saving records each object's row in shared static tables through
 * SaveRow, using ids from GetNextId. Loading reads the header and main file, upgrades old versions
 * through a converter keyed by header version, and turns every JSON object into a data row. It
 * extracts all objects first and only then lets each fill its references through GetById, so links
 * resolve regardless of file order. Other helpers enumerate folders and offer to delete those
 * whose header is missing, unreadable or too old.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Code.GameSaveSystem.ContractResolvers;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.UnityConverters.Math;
using UnityEngine;


namespace Archmage
{
    public class GameSaveSystem
    {
        private struct HeaderData
        {
            public string directory;
        }

        /// <summary>
        /// Each name starts with a slash because it is appended straight to a folder path, as in
        /// basePath + folderName + InfoFile.
        /// </summary>
        public static string InfoFile = "/Info.save";
        public static string MainFile = "/Archmage.save";
        public static string DungeonFile = "/Dungeons.save";
        public static string CreaturesFile = "/Creatures.save";

        public static string LegacyManagersFile = "/LegacyManagers.save";
        public static string LegacyActivityManagerFile = "/LegacyActivityManager.save";
        public static string RivalLegacyManagersFile = "/RivalLegacyManagers.save";

        public static string GameStatsTrackerFile = "/GameStatsTracker.save";
        public static string StatsManagersFile = "/StatsManagers.save";

        public static string BuffManagersFile = "/BuffManagers.save";

        public static string MageTowersFile = "/MageTowers.save";
        public static string MageTowerPlaylistFile = "/MageTowerPlaylist.save";
        public static string SpellsFile = "/Spells.save";

        public static string TopicTrackersFile = "/TopicTrackers.save";

        /// <summary>
        /// Last id handed out by GetNextId. Counting starts at 1 because 0 is the "no object" id
        /// that GetById maps to null and SaveRow refuses.
        /// </summary>
        public static ulong lastId = 0;
        //Not Saved - This is used to track objects as they are created.
        public static Dictionary<ulong, BaseDataRow> rows;
        /// <summary>
        /// Filled by SaveRow alongside rows, so an object already written can be looked up by
        /// reference to get its row id.
        /// </summary>
        public static DataRowDictionary visitedObjects;
        /// <summary>
        /// Rebuilt at the start of every Load and read by GetById, so GetById works only after a
        /// Load has created it.
        /// </summary>
        public static Dictionary<ulong, ISaveable> instantiatedObjectsFromSaveFile;

        public static bool DoesPreviousGameExist => CheckIfPreviousGameExists();

        public static event Action OnBeforeLoading;

        public static event Action OnAfterLoading;

        /// <summary>
        /// Keyed by the header version a converter upgrades from. A save whose version is neither
        /// current nor a key here fails to load.
        /// </summary>
        private static Dictionary<int, SaveFileVersionConverter> versionConverters = new Dictionary<int, SaveFileVersionConverter>()
        {
            { 10, new SaveFileConverter_AddSkeletonRace() }
        };

        /// <summary>
        /// Set true during Load and reset on every return path, including failures.
        /// </summary>
        public static bool isLoadSystemRunning = false;
        
        public static ISaveable GetById(UInt64 id)
        {
            // 0 is the id stored for null references, so it maps straight back to null without a
            // lookup; unknown ids also give null.
            if (id == 0)
            {
                return null;
            }

            if (instantiatedObjectsFromSaveFile.ContainsKey(id))
            {
                return instantiatedObjectsFromSaveFile[id];
            }

            return null;
        }

        #region Next Id

        public static ulong GetNextId()
        {
            // At the maximum value the counter logs an error and restarts at 0, which is returned
            // as is. Otherwise it increments, so the first id after a fresh start is 1.
            if (lastId == UInt64.MaxValue)
            {
                DLogger.Error(52, "Exceeded max ulong value when generating the next game id.", ErrorSeverity.Medium, ProcessTag.IdGeneration);
                lastId = 0;
            }
            else
            {
                lastId++;
            }

            return lastId;
        }

        #endregion

        #region Core Methods

        public static void SaveRow(BaseDataRow row, object savedObj)
        {
            if (row.id == 0)
            {
                DLogger.Error(414, "Error Saving Data Row, Invalid row ID for the following DataRow " + row + ". Which is attempting to save the following object instance " + savedObj);
                return;
            }

            // Dictionary.Add throws if the same row id is saved twice; visitedObjects then records
            // the object by reference under that id.
            rows.Add(row.id, row);
            visitedObjects.Add((ISaveable)savedObj, row.id);
        }

        public static bool CheckIfPreviousGameExists()
        {
            // Returns true when the games folder has any subfolder at all, whether or not its
            // header can be read.
            return GetAllSaveFolderNamesAtPath(Files.Games, false).Length != 0;
        }
        
        public static List<GameSaveHeader> LoadSaveHeaderData()
        {
            string[] directories = GetAllSaveFolderNamesAtPath(Files.Games, false);
            int length = directories.Length;

            List<GameSaveHeader> files = new List<GameSaveHeader>();
            string basePath = Application.persistentDataPath + "/" + Files.Games;

            for (int i = 0; i < length; i++)
            {
                string folderName = directories[i];
                var header = LoadHeader(basePath, folderName);
                if (header == null)
                {
                    DLogger.Error(766, "Failed to load file at " + basePath + folderName + ". Ignoring this file.", ProcessTag.Save);
                    continue;
                }
                
                files.Add(header);
            }
            // The comparer compares b's time to a's, reversing the usual order so the most
            // recently written save comes first.
            files.Sort((a, b) =>
            {
                DateTime dateA = File.GetLastWriteTime(basePath + b.fileName);
                DateTime dateB = File.GetLastWriteTime(basePath + a.fileName);

                return dateA.CompareTo(dateB);
            });

            return files;
        }
        
        public static GameSaveHeader LoadHeader(string basePath, string folderName = "Archmage")
        {
            GameSaveHeader gameInfo;
            JsonSerializer serializer = GetSerializer();

            try
            {
                using (FileStream fsHeader = File.OpenRead(basePath + folderName + InfoFile))
                using (StreamReader reader = new StreamReader(fsHeader))
                using (JsonReader jsonReader = new JsonTextReader(reader))
                {
                    gameInfo = serializer.Deserialize<GameSaveHeader>(jsonReader);
                    gameInfo.fileName = folderName;
                }
            }
            catch (Exception e)
            {
                // Any exception, from a missing info file to invalid JSON, comes back as null,
                // which LoadSaveHeaderData logs and skips.
                DLogger.Error(416, e.Message, ProcessTag.Save);
                return null;
            }
            
            return gameInfo;
        }

        public static void Load(string basePath, string folderName = "Archmage", bool updateFileName = false)
        {
            string fullPath = basePath + folderName;
            ApplicationMaster.Instance.Settings.lastGamePlayedFileName = folderName;
            ApplicationMaster.Instance.Settings.lastLoadedFilePath = fullPath;
            ApplicationMaster.Instance.Settings.Save(); //We have to save now as a safe fail if it fails in the loading of the game. We won't have this data because it will crash out.

            Game.InitializeGlobalRNGs(utility.NewRandom());

            Dictionary<ulong, BaseDataRow> idsToRow = new Dictionary<ulong, BaseDataRow>();
            Dictionary<ulong, JObject> rowsData = new Dictionary<ulong, JObject>();

            // Cleared first, so GetById never returns objects from a previous load. It stays
            // filled after Load returns, even on the failure paths below this point.
            instantiatedObjectsFromSaveFile = new Dictionary<ulong, ISaveable>();
            
            // Subscribers run before the running flag is set and before the file check, so they
            // fire even for a load that then fails.
            OnBeforeLoading?.Invoke();
            isLoadSystemRunning = true;

            DLogger.Log($"Attempting to Load Game from save file: {fullPath}");

            // Only the main file is checked up front; a missing info file surfaces as an exception
            // in the try below.
            if (!File.Exists(fullPath + MainFile))
            {
                DLogger.Error(417, "Save file was not found at this path: " + fullPath);
                isLoadSystemRunning = false;
                return;
            }

            GameSaveHeader gameInfo;
            JsonSerializer serializer = GetSerializer();
            
            try
            {
                // Reads the header directly rather than through LoadHeader, so a missing or bad
                // info file throws into the catch below and aborts the load instead of yielding
                // null.
                using (FileStream fsHeader = File.OpenRead(basePath + folderName + InfoFile))
                using (StreamReader reader = new StreamReader(fsHeader))
                using (JsonReader jsonReader = new JsonTextReader(reader))
                {
                    gameInfo = serializer.Deserialize<GameSaveHeader>(jsonReader);
                    
                    using (FileStream fsWorldData = File.OpenRead(fullPath + MainFile))
                    using (StreamReader worldReader = new StreamReader(fsWorldData))
                    using (JsonReader worldJsonReader = new JsonTextReader(worldReader))
                    {
                        // The main file's top level is one object whose property names are row
                        // ids, e.g. a property named 12 becomes key 12 with its JObject as value.
                        rowsData = serializer.Deserialize<Dictionary<ulong, JObject>>(worldJsonReader);
                        
                        //NOTE: We cannot expect all the data files to update at once! That is because the game file has to read its contents in order to have the
                        // data of the other files. It's a chicken and the egg scenario.
                        
                        //NOTE: The header file is now saved with a file version!
                        //If the file version is the same as the current game code file version we can just convert as normal.
                        if (gameInfo.version == Constants.SaveFileVersion)
                        {
                            // Matching versions convert directly; no converter runs even if one is
                            // registered for that version.
                            idsToRow = ConvertToDataRows(rowsData, serializer);
                        }
                        else //Otherwise the file version doesn't match the current game file version so we need to convert old save data.
                        {
                            versionConverters.TryGetValue(gameInfo.version, out SaveFileVersionConverter converter);
                            if (converter != null)
                            {
                                try
                                {
                                    // The converter receives the raw rows and the folder path and
                                    // must return finished data rows. Anything it throws is
                                    // rethrown and then logged by the outer catch.
                                    idsToRow = converter.UpdateSaveFile(rowsData, serializer, fullPath);
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }
                            else
                            {
                                throw new Exception($"No Save File Version Converter Found for version: {gameInfo.version}");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from the header, the main file or row conversion all land here, and the
                // load stops before any object is extracted.
                DLogger.Error(418, e.ToString(), ProcessTag.Save);
                isLoadSystemRunning = false;
                return;
            }

            //Initialize Objects By Row Data
            foreach ((ulong id, BaseDataRow row) in idsToRow)
            {
                // Phase one: every row builds its object without touching references, so all ids
                // exist before any link is resolved. One failed extraction aborts the load and
                // leaves the objects extracted so far in instantiatedObjectsFromSaveFile.
                var obj = row.Extract();
                if (obj != null)
                    instantiatedObjectsFromSaveFile.Add(id, obj);
                else
                {
                    DLogger.Error(419, $"Failed to extract an object from this json object\n\nID: {id}\nJson: \n{rowsData[id]}", ProcessTag.Save);
                    isLoadSystemRunning = false;
                    return;
                }
            }

            //Fill In References once every object instance is created.
            foreach ((ulong id, ISaveable instantiatedObj) in instantiatedObjectsFromSaveFile)
            {
                // Phase two: each object reads its own row again and turns stored ids into objects
                // through GetById, which can now find any id in the save.
                if (instantiatedObj != null)
                    instantiatedObj.FillReference(idsToRow[id]);
                else
                {
                    DLogger.Error(420, $"Failed to fill the references on the object from this json object\n\nID: {id}\nJson: \n{rowsData[id]}", ProcessTag.Save);
                }
            }

            // Drops the raw JSON once every object is built; only the extracted objects outlive
            // Load.
            rowsData.Clear();
            rowsData = null;

            //Update the name if asked.
            if (updateFileName)
            {
                // Gives the loaded game a new timestamped folder name in place of the one it was
                // loaded from.
                Game.Instance.folderName = GetTimestampedFoldername();
            }
            
            isLoadSystemRunning = false;
        }

        public static void PostLoading()
        {
            OnAfterLoading?.Invoke();
            // Subscribers are cleared after one call, so a handler must subscribe again to hear
            // about the next load. OnBeforeLoading keeps its subscribers.
            OnAfterLoading = null;
        }

        public static string GetTimestampedFoldername()
        {
            DateTimeOffset currentDate = System.DateTime.UtcNow;
            // For a world named Vale at Unix second 12345 this yields Vale_Timestamp12345. Because
            // resolution is in seconds, two calls in the same second give the same name.
            return $"{Game.Instance.world.name}_Timestamp{currentDate.ToUnixTimeSeconds()}";
        }
        
        public static JsonTextWriter GetJsonTextWriter(StreamWriter stream)
        {
            // CloseOutput false leaves the caller's StreamWriter open when the JSON writer closes,
            // and AutoCompleteOnClose writes any missing closing brackets at that point.
            return new JsonTextWriter(stream)
                   {
                       IndentChar = '\t',
                       Indentation = 1,
                       Formatting = Newtonsoft.Json.Formatting.Indented,
                       CloseOutput = false,
                       AutoCompleteOnClose = true,
                   };
        }

        public static JsonSerializer GetSerializer()
        {
            JsonSerializer serializer = new JsonSerializer();

            //Vector2 Converter
            serializer.Converters.Add(new Vector2Converter());
            serializer.Converters.Add(new Vector2IntConverter());
            serializer.Converters.Add(new Vector3Converter());
            serializer.Converters.Add(new Vector4Converter());
            serializer.Converters.Add(new Matrix4x4Converter());
            serializer.Converters.Add(new SphericalHarmonicsL2Converter());
            serializer.Converters.Add(new QuaternionConverter());
            serializer.Converters.Add(new Color32Converter());
            serializer.Converters.Add(new ColorConverter());

            // Replace makes deserialization swap out collections and objects already created by
            // constructors instead of adding to them, so lists initialized by default are not
            // duplicated.
            serializer.ObjectCreationHandling = ObjectCreationHandling.Replace;
            // Auto writes a $type name only where the runtime type differs from the declared one.
            // This lets ToObject<BaseDataRow> rebuild the concrete row subclass.
            serializer.TypeNameHandling = TypeNameHandling.Auto;
            serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
            // Default values are left out of the file, so a missing field reads back as its
            // default.
            serializer.DefaultValueHandling = DefaultValueHandling.Ignore;
            
            serializer.ContractResolver = new SkipEmptyContractResolver(false);
            return serializer;
        }
        
        public static Dictionary<ulong, BaseDataRow> ConvertToDataRows(Dictionary<ulong, JObject> jObjectData, JsonSerializer serializer)
        {
            Dictionary<ulong, BaseDataRow> results = new Dictionary<ulong, BaseDataRow>();
            var enumerator = jObjectData.GetEnumerator();
            while (enumerator.MoveNext())
            {
                try
                {
                    var ogData = enumerator.Current.Value.ToObject<BaseDataRow>(serializer);
                    
                    //NOTE: We have to deserialize twice since the world data is consumed by pre-loading
                    //speed data. After that the world is loaded it skips deserialization, so we have to
                    //force it to deserialize again.
                    if (ogData.GetType() == typeof(World.DataRow))
                    {
                        enumerator.Current.Value.ToObject<BaseDataRow>(serializer);
                    }

                    // Rows keep the ids of the main file, so the result and the raw JSON
                    // dictionary share keys.
                    results.Add(enumerator.Current.Key, ogData);
                }
                catch (Exception e)
                {
                    // Any conversion error stops the whole load; the exception is wrapped with the
                    // failing id and its JSON so the bad row can be found.
                    throw new Exception($"Failed to convert newtonsoft data to archmage types\n\n ID: {enumerator.Current.Key}\nJson: \n{jObjectData[enumerator.Current.Key]}\n\n{e}");
                }
            }
            return results;
        }
        
        #endregion

        #region Specific File Readers

        
        private static string[] GetAllFileNamesAtPath(string folder, string filePattern, bool getFullPath = true)
        {
            string path = Application.persistentDataPath + "/" + folder;
            if (!Directory.Exists(path))
            {
                return new string[0];
            }
            string[] filesFullPath = Directory.GetFiles(path, filePattern);
            if (!getFullPath)
            {
                // Greedily matches everything up to the last slash or backslash, e.g.
                // .../Games/Save1 becomes Save1.
                Regex pattern = new Regex("^.+[\\/\\\\]");
                int filesLength = filesFullPath.Length;
                for (int i = 0; i < filesLength; i++)
                {
                    filesFullPath[i] = pattern.Replace(filesFullPath[i], "");
                }
            }
            return filesFullPath;
        }

        private static string[] GetAllFolderNamesAtPath(string folder, string filePattern, bool getFullPath = true)
        {
            string path = Application.persistentDataPath + "/" + folder;
            if (!Directory.Exists(path))
            {
                // A missing folder gives an empty array rather than an exception, which
                // CheckIfPreviousGameExists relies on to report that no games exist.
                return new string[0];
            }
            string[] filesFullPath = Directory.GetDirectories(path, filePattern);
            if (!getFullPath)
            {
                Regex pattern = new Regex("^.+[\\/\\\\]");
                int filesLength = filesFullPath.Length;
                for (int i = 0; i < filesLength; i++)
                {
                    filesFullPath[i] = pattern.Replace(filesFullPath[i], "");
                }
            }
            return filesFullPath;
        }
        
        public static string[] GetAllWorldFileNamesAtPath(string folder, bool getFullPath = true)
        {
            return GetAllFileNamesAtPath(folder, "*.world", getFullPath);
        }

        public static string[] GetAllWorldFolderNamesAtPath(string folder, bool getFullPath = true)
        {
            // Behaves the same as GetAllSaveFolderNamesAtPath, returning every subfolder with no
            // .world filter.
            return GetAllFolderNamesAtPath(folder, "*", getFullPath);
        }

        public static void CompatabilityWarning()
        {
            // Notify of compatibility issue
            var data = new WindowConfirmDialogData();

            data.title = "Incompatible Save Data Notice";
            data.description = "Our latest update adds many new features to the game, worlds, and simulator. Unfortunately, older save files do not contain this data and cannot be used. Click below to remove the incompatible files.";
            data.confirmText = "Delete";
            data.denyText = "No";

            // Deletion happens only if the player confirms; declining leaves the files untouched.
            WindowConfirmDialog.Create(data).OnConfirm += ApplicationMaster.Instance.DeleteSaveFiles;
        }
        
        public static string[] GetAllSaveFileNamesAtPath(string folder, bool getFullPath = true)
        {
            return GetAllFileNamesAtPath(folder, "*", getFullPath);
        }
        
        public static string[] GetAllSaveFolderNamesAtPath(string folder, bool getFullPath = true)
        {
            return GetAllFolderNamesAtPath(folder, "*", getFullPath);
        }

        public static List<DirectoryInfo> GetAllSaveFileInfoAtPath(string folder)
        {
            string path = Application.persistentDataPath + "/" + folder;
            if (!Directory.Exists(path))
            {
                return new List<DirectoryInfo>();
            }

            // Orders folders newest first by last-write time.
            return  new DirectoryInfo(path).GetDirectories().OrderByDescending(f => f.LastWriteTime).ToList();
        }

        #endregion

        #region ID Helper Methods

        public static List<ulong> GetIDListFromISaveableList(List<ISaveable> saveItems)
        {
            var ids = new List<ulong>();
            
            foreach (var item in saveItems)
            {
                // CreateDataRow returns the id of the row written for the item, so the result
                // lines up index for index with saveItems.
                ids.Add(item.CreateDataRow());
            }

            return ids;
        }

        #endregion

        public static void CheckForIncompatibleSaveFiles()
        {
            string worldPath = $"{Application.persistentDataPath}/{Files.Worlds}";
            string savePath = $"{Application.persistentDataPath}/{Files.Games}";
             
            var incompatibleSaves = new List<string>();
            var incompatibleSaveDescription = "";

            // Worlds and games are checked the same way. Saves go first in the combined list,
            // which only drives the deletion.
            var incompatibleWorlds = GetIncompatibleFilesAtPath(worldPath);
            var incompatibleSavesToDelete = GetIncompatibleFilesAtPath(savePath);
            incompatibleSaves.AddRange(incompatibleSavesToDelete);
            incompatibleSaves.AddRange(incompatibleWorlds);
            
            // Bail early if there do not appear to be any incompatible files.
            if (incompatibleSaves.Count == 0)
            {
                return;
            }

            // Determine description to display to user describing _which_ saves are incompatible.
            if (incompatibleWorlds.Count > 0 && incompatibleSavesToDelete.Count > 0)
            {
                // The wording names only the kinds that had incompatible folders, e.g. worlds
                // alone give "older world files".
                incompatibleSaveDescription = "save and world";
            }
            else if (incompatibleWorlds.Count > 0)
            {
                incompatibleSaveDescription = "world";
            }
            else if (incompatibleSavesToDelete.Count > 0)
            {
                incompatibleSaveDescription = "save";
            }

            // Create and configure popup which notifies user of incompatible save files.
            var windowData = new WindowConfirmDialogData();

            windowData.title = "Incompatible Save Data Notice";
            windowData.description = $"Our latest update adds many new features to the game, worlds, and simulator. Unfortunately, older {incompatibleSaveDescription} files do not contain this data and cannot be used. Click below to remove the incompatible files.";
            windowData.confirmText = "Delete";
            windowData.denyText = "No";

            // Define action to be invoked on player accepting which result in deletion of files.
            Action onAcceptAction = () =>
            {
                foreach (var directory in incompatibleSaves)
                {
                    // Recursively deletes each whole folder captured when the check ran; nothing
                    // is rescanned when the player confirms later.
                    Directory.Delete(directory, true);
                }
            }; 

            var windowDialog = WindowConfirmDialog.Create(windowData);
            windowDialog.OnConfirm += onAcceptAction;
        }

        private static List<string> GetIncompatibleFilesAtPath(string path)
        {
            List<string> incompatibleFiles = new List<string>();
            
            if (!Directory.Exists(path))
            {
                return incompatibleFiles;
            }

            // Iterate through all of the file directories within the specified
            // parent directory.
            foreach (string directory in Directory.EnumerateDirectories(path))
            {
                // Captures the current folder. Each loop pass has its own directory variable, so
                // every call adds the right path.
                void MarkAsIncompatible()
                {
                    incompatibleFiles.Add(directory);
                }
                
                // Attempt to load file containing information about save.
                var infoFilePath = $"{directory}{InfoFile}";
                
                // If the file does not exist it is likely from a previous build and
                // is therefore incompatible.
                if (!File.Exists(infoFilePath))
                {
                    MarkAsIncompatible();
                    continue;
                }

                var rawInfoFile = File.ReadAllText(infoFilePath);

                JObject parsedInfoFile;
                
                // Determine if it is possible to parse JSON contents. Similarly
                // to the previous step, parsing exceptions indicate that file
                // likely uses older schema.
                try
                {
                    parsedInfoFile = JObject.Parse(rawInfoFile);
                }
                catch (Exception exception)
                {
                    DLogger.Error($"Encountered an error while parsing JSON file {infoFilePath}\n\nMarking the save directory as incompatible {directory}\n\nException: {exception}", ErrorSeverity.Medium, ProcessTag.Save);
                    
                    MarkAsIncompatible();
                    continue;
                }
                
                // Ensure that file has a version. This check is probably not necessary.
                if (!parsedInfoFile.ContainsKey("version"))
                {
                    MarkAsIncompatible();
                    continue;
                }

                // Parse the version from the parsed info file. If it is invalid (i.e. contains
                // a 'v' prefix then it indicates that it is incompatible, and we can discard
                // the file.    
                string version = (string)parsedInfoFile["version"];
                
                // A string cast of the JSON token accepts both numbers and strings, e.g. 12 reads
                // as "12", so only a textual version can contain a v.
                if (version.Contains("v"))
                {
                    MarkAsIncompatible();
                    continue;
                }

                // Convert int from string and compare against known breaking save version -
                // anything lower indicates incompatibility.
                int versionNo = (int)parsedInfoFile["version"];
                // The int cast parses a numeric string too, so a version stored as "12" is
                // compared as 12; against a breaking version of 15 it would be marked
                // incompatible.
                if (versionNo < Constants.BreakingSaveFileVersion)
                {
                    MarkAsIncompatible();
                    continue;
                }
            }

            // Folders that pass every check are left out, so an empty list means every folder is
            // usable.
            return incompatibleFiles;
        }
    }
}
