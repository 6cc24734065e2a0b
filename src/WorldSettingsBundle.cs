/*
 * Pairs a partially loaded Game with its difficulty settings and file name, and supplies fallbacks
 * when the world is missing: a corrupted flag, an error text and a placeholder map sprite.
 */
using UnityEngine;

namespace Archmage {
    public class WorldSettingsBundle {
        public Game minimalGame;
        public GameDifficultySettings gameSettings;
        public string fileName;
        public bool isCorrupted;

        public string DisplayName {
            get {
                var display = "";
                if (isCorrupted)
                    display += "(Corrupted) ";
                // With no world, the name becomes "(Unreadable) " plus the file name, so a bundle
                // for save1 with no world reads "(Corrupted) (Unreadable) save1".
                display += (minimalGame?.world?.name ?? "(Unreadable) " + fileName);
                return display;
            }
        }
        public string WorldInfo { get => (minimalGame?.world?.GetWorldInfoString() ?? "Error: could not read World data."); }
        public Sprite WorldMap { get => (minimalGame?.world?.GetDisplayMap() ?? Resources.Load<Sprite>("Sprites/PlaceHolderMapSprite/worldDisplayMap")); }

        public WorldSettingsBundle(Game game, GameDifficultySettings gameSettings, string fileName) {
            this.minimalGame = game;
            this.gameSettings = gameSettings;
            this.fileName = fileName;

            // Any null game or null world marks the bundle as corrupted.
            if (game?.world == null)
                isCorrupted = true;
        }

        /// <summary>
        /// The constructor's null check flags the result as corrupted.
        /// </summary>
        public static WorldSettingsBundle CreateCorrupted(string fileName) {
            return new WorldSettingsBundle(null, null, fileName);
        }
    }
}
