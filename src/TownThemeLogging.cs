/*
 * Logging theme: requires a logging camp and caps size at LargeTown. With range 1, it scores
 * forest at 1 against a minimum of 1.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeLogging : TownTheme
    {
        public TownThemeLogging()
        {
            requiredBuildings.Add(BuildingType.LoggingCamp);

            maximumTownSize = TownSize.LargeTown;

            prerequisiteFeatureRange = 1;
            minPlacementScore = 1;
            environmentFeatureScores.Add(EnvironmentFeatures.Forest, 1);
        }
    }
}
