using System.IO;
using Archmage;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Save state as the rest of the game asks for it.
    /// </summary>
    public static class SaveSystem {
        /// <summary>
        /// True while work tagged Save or SaveSystem runs on a ThreadManager thread.
        /// </summary>
        public static bool IsUsingSaveThread {
            get { return ThreadManager.Instance.IsRunning(ProcessTag.Save) || ThreadManager.Instance.IsRunning(ProcessTag.SaveSystem); }
        }

        /// <summary>
        /// True while GameSaver's queue is saving or a save thread is running.
        /// </summary>
        public static bool IsAnyThreadSaving {
            get { return GameSaver.isSaveSystemRunning || IsUsingSaveThread; }
        }

        /// <summary>
        /// Whether a world or game save of this folder or file name exists.
        /// </summary>
        public static bool DoesSaveExist(string fileName) {
            foreach (string folder in new[] { Files.Worlds, Files.Games }) {
                string path = Application.persistentDataPath + "/" + folder + fileName;
                if (Directory.Exists(path) || File.Exists(path)) {
                    return true;
                }
            }
            return false;
        }
    }

}
