/*
 * Builds the paths of the settings, player and temporary JSON files from Unity's
 * Application.persistentDataPath, and also supplies two relative folder names. Path is a mutable
 * static string that the properties read on every access, so reassigning it redirects Settings,
 * Player and Temp but not Games or Worlds.
 */
using UnityEngine;

namespace Archmage
{
    public class Files
    {
        #region Path
        public static string Path = Application.persistentDataPath + "/";
        #endregion

        #region File
        private static readonly string SettingsFile = "Settings.json";
        private static readonly string PlayerFile = "Player.json";
        /// <summary>
        /// Mutable and without an extension, unlike the file names above.
        /// </summary>
        public static string DefaultFilename = "Save01";
        #endregion

        #region File Path
        public static string Settings
        {
            get { return Path + SettingsFile; }
        }

        public static string Player
        {
            get { return Path + PlayerFile; }
        }
        #endregion

        #region Temporary File Path
        public static string Temp
        {
            get { return Path + "tmp.json"; }
        }
        public static string Games
        {
            get { return "GameSaves/"; }
        }

        public static string Worlds
        {
            get { return "Worlds/"; }
        }
        #endregion
    }
}
