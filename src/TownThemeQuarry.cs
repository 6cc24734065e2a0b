/*
 * Quarry theme: requires a quarry and prefers a mine. Like mining, it caps size at LargeTown and
 * scores hills and mountains at 1 each, with range 1 and minimum 2.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeQuarry : TownTheme
    {
        public TownThemeQuarry()
        {
            requiredBuildings.Add(BuildingType.Quarry);
            preferredBuildings.Add(BuildingType.Mine);

            maximumTownSize = TownSize.LargeTown;

            prerequisiteFeatureRange = 1;
            minPlacementScore = 2;
            environmentFeatureScores.Add(EnvironmentFeatures.Hill, 1);
            environmentFeatureScores.Add(EnvironmentFeatures.Mountain, 1);
        }
    }
}
