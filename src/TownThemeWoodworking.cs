/*
 * Woodworking theme: requires a papermaker and a carpenter, prefers a shipwright, and limits size
 * to between SmallTown and SmallCity.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeWoodworking: TownTheme
    {
        public TownThemeWoodworking()
        {
            requiredBuildings.Add(BuildingType.Papermaker);
            requiredBuildings.Add(BuildingType.Carpenter);
            preferredBuildings.Add(BuildingType.Shipwright);

            minimumTownSize = TownSize.SmallTown;
            maximumTownSize = TownSize.SmallCity;
        }
    }
}
