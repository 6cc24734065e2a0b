/*
 * Herbalism theme: requires a herbalist, prefers an alchemist and a healer, and caps size at
 * LargeTown. It uses feature range 2, scoring foliage and forest at 1 each against a minimum of 2.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeHerbalism : TownTheme
    {
        public TownThemeHerbalism()
        {
            requiredBuildings.Add(BuildingType.Herbalist);
            preferredBuildings.Add(BuildingType.Alchemist);
            preferredBuildings.Add(BuildingType.Healer);
            maximumTownSize = TownSize.LargeTown;

            prerequisiteFeatureRange = 2;
            minPlacementScore = 2;
            environmentFeatureScores.Add(EnvironmentFeatures.Foliage, 1);
            environmentFeatureScores.Add(EnvironmentFeatures.Forest, 1);
        }
    }
}
