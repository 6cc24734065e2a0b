/*
 * Mining theme: requires a mine and caps size at LargeTown. Within range 1, it scores hills and
 * mountains at 1 each against a minimum of 2.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeMining : TownTheme
    {
        public TownThemeMining()
        {
            requiredBuildings.Add(BuildingType.Mine);

            maximumTownSize = TownSize.LargeTown;

            prerequisiteFeatureRange = 1;
            minPlacementScore = 2;
            environmentFeatureScores.Add(EnvironmentFeatures.Hill, 1);
            environmentFeatureScores.Add(EnvironmentFeatures.Mountain, 1);
        }
    }
}
