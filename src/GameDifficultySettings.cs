/*
 * Holds the combat, relationship and starting-location settings in that order, and
 * ApplyAllSettings calls Apply on each one's selected option in the same order. Each of these
 * settings picks its default in its own constructor, so a selected option exists from construction
 * on.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class GameDifficultySettings
    {
        public List<Setting> settings = new List<Setting>();

        public GameDifficultySettings()
        {
            settings.Add(new CombatDifficulty());
            settings.Add(new RelationshipDifficulty());
            settings.Add(new StartingLocationDifficulty());
        }

        public void ApplyAllSettings()
        {
            foreach (Setting setting in settings)
            {
                setting.GetSelectedChoice().Apply();
            }
        }
    }
}
