/*
 * Holds the player's preferences as public fields and stores them as indented JSON at
 * Files.Settings through Unity's JsonUtility. Load reads and parses the file. If it cannot read or
 * parse the file, it backs it up under a new name and falls back to a fresh default object. Parsed
 * data then goes through MigrateToLatestVersion, which updates fields from older layouts and
 * rewrites the file whenever its format version or recorded game version differs from the running
 * build.
 */
using Defiance;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Serialization;

namespace Archmage
{
    [Serializable]
    public class SettingsFile
    {
        [NonSerialized]
        public const float LatestVersion = 1.2f;

        /// <summary>
        /// Read back from the file and compared in MigrateToLatestVersion; a freshly constructed
        /// object starts at the latest version.
        /// </summary>
        public float currentVersion = LatestVersion;

        public float masterVolume = 1;
        public float fxVolume = 1;
        public float npcVoiceVolume = 1;
        public float narratorVolume = 1;
        public float musicVolume = 1;

        public string resolution = "";
        public string qualityLevel = "";
        public string lastGamePlayedFileName = "";
        public string lastLoadedFilePath = "";

        [FormerlySerializedAs("previousGameVersion")]
        public string currentGameVersion;

        public int textScalingPercentage = 0;
        public int gameSpeedPercentage = 100;
        /// <summary>
        /// A value of -1 or lower tells the title screen to show its first-visit background instead
        /// of rotating through the options.
        /// </summary>
        public int titleScreenImageIndex = -1;
        public bool altKeyDungeonMouseLook = false;
        public bool altKeyDungeonHighlightSearchables = true;
        public InputType inputType = InputType.Mouse;
        public bool isFullscreen = true;
        public bool usingAmbientOcclusion = true;
        /// <summary>
        /// Zero appears when capping is off, as set by the migration from versions before 1.1.
        /// </summary>
        public int capFramerateMax = 60;
        public bool capFramerate = true;
        public bool vsync = true;
        public bool showTutorials = true;
        public bool autosave = true;
        public bool twelveHour = true;
        public bool errorNotifications = false;
        public bool rollRealDice = true;
        public bool verboseLog = false;
        public bool doScreenShake = true;
        public bool useDialogShortcuts = true;
        public bool useMenuShortcuts = false;
        public bool isAlienFXEnabled = true;
        public bool quickCharacterCreation = false;
        public bool showRivalLegaciesPopup = true;
        public bool disableRivals = false;
        public bool skipUnnecessarySlowdown = true;
        public bool doAutoEat = true;
        public bool alwaysHighlightSearchables = false;

        public void Save()
        {
            var contents = JsonUtility.ToJson(this, true);
            File.WriteAllText(Files.Settings, contents);
        }

        public static SettingsFile Load()
        {
            SettingsFile settings = null;
            string contents = null;

            // A missing file is not an error: contents stays null, parsing is skipped, and
            // defaults are returned without writing a file.
            if (File.Exists(Files.Settings))
            {
                try
                {
                    contents = File.ReadAllText(Files.Settings);
                }
                catch (Exception e)
                {
                    DLogger.Error($"Failed to read Settings file at {Files.Settings}. Initializing default settings. Error: {e}");
                    BackupSettingsFile();
                }
            }

            if(contents != null)
            {
                try
                {
                    // Joins back-to-back JSON objects into one; for example, {"a":1}{"b":2}
                    // becomes {"a":1,"b":2}, so JsonUtility reads both parts.
                    contents = contents?.Replace("}{", ",");
                    if (contents.IsEmpty())
                    {
                        throw new ApplicationException($"Settings file at {Files.Settings} exists but it is empty or filled with whitespace");
                    }

                    settings = JsonUtility.FromJson<SettingsFile>(contents);
                    // settings is assigned before migration, so if migration throws, the error is
                    // logged and the file is backed up, but the parsed settings are still returned
                    // rather than defaults.
                    settings.MigrateToLatestVersion(contents);
                }
                catch (Exception e)
                {
                    DLogger.Error($"Failed to process Settings file at {Files.Settings}. Initializing default settings. Error: {e}\n\nSettings File Contents: {"\n" + contents}");
                    BackupSettingsFile();
                }
            }

            // The caller always receives an object: the parsed settings, or new defaults when the
            // file was missing, unreadable, empty or unparsable.
            return settings ?? new SettingsFile();

            // Copies the current file beside itself before defaults replace it in memory, keeping
            // the contents that failed to load; a failed copy is logged and not rethrown.
            void BackupSettingsFile()
            {
                if (!File.Exists(Files.Settings))
                {
                    return;
                }

                // The backup name becomes <name>_LOADERROR_<timestamp>_<32 hex digits><extension>,
                // and the GUID keeps each backup name distinct.
                var suffix = "LOADERROR_" + DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss") + "_" + Guid.NewGuid().ToString("n");
                var backupPath = Path.Join(Path.GetDirectoryName(Files.Settings), Path.GetFileNameWithoutExtension(Files.Settings) + "_" + suffix + Path.GetExtension(Files.Settings));

                try
                {
                    DLogger.Log("Backing up settings file. Copying " + Files.Settings + " to " + backupPath);
                    File.Copy(Files.Settings, backupPath);
                }
                catch (Exception e)
                {
                    DLogger.Error($"Failed to backup the settings file at {Files.Settings}. Error: {e}");
                }
            }
        }

        private void MigrateToLatestVersion(string oldContent)
        {
            // Files older than 1.1 get capFramerateMax rebuilt from capFramerate: off gives 0 and
            // on gives 60.
            if (currentVersion < 1.1f)
            {
                if (!capFramerate)
                {
                    capFramerateMax = 0;
                }
                else
                {
                    capFramerateMax = 60;
                }
            }

            // Also runs when only the game build changed, so the recorded game version stays
            // current even when the format is the same.
            if (currentVersion != LatestVersion || currentGameVersion != Constants.Version)
            {
                Debug.Log($"Migrating Settings Files from {currentVersion} to {LatestVersion}.");
                Debug.Log($"Migrating Game Version note from {currentGameVersion} to {Constants.Version}.");

                currentVersion = LatestVersion;
                currentGameVersion = Constants.Version;

                // Loading an outdated file therefore rewrites it on disk at once.
                Save();
            }
        }
    }
}
