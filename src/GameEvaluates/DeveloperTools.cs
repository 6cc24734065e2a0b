using QFSW.QC;
using Archmage.DataStructure;

// we suppress the warning to not await when using async, this is because we don't 
// need to await the task, as we don't need to wait for it to finish
#pragma warning disable CS4014

namespace Archmage.GameEvaluates
{
    /// <summary>
    /// Quantum Console exposes these commands with the GameEvaluates. prefix.
    /// </summary>
    [CommandPrefix("GameEvaluates.")]
    public static class DeveloperTools
    {
        /// <summary>
        /// The file is loaded into the game-level owner context, so its triggers apply game-wide.
        /// The call runs without being awaited.
        /// </summary>
        [Command]
        [CommandDescription("Adds the passed-in file's triggers to the Game-level context, from the persistent data path folder.")]
        public static async void AddTriggerFromFileToGame(string path)
        {
            TriggerManager.LoadExternalFile(path, Game.Instance.ownerContext);
        }

        /// <summary>
        /// The path argument is ignored. All triggers in the game owner context are disposed.
        /// </summary>
        [Command]
        [CommandDescription("Removes all triggers from the Game. NOTE: may completely break the game.")]
        public static async void RemoveGameTriggers(string path)
        {
            TriggerManager.Dispose(Game.Instance.ownerContext);
        }
    }
}
