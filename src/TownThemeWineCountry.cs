/*
 * Wine country theme: requires a winery, prefers a brewer and a distiller, and caps size at
 * LargeTown.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeWineCountry : TownTheme
    {
        public TownThemeWineCountry()
        {
            requiredBuildings.Add(BuildingType.Winery);
            preferredBuildings.Add(BuildingType.Brewer);
            preferredBuildings.Add(BuildingType.Distiller);
            maximumTownSize = TownSize.LargeTown;
        }
    }
}
