/*
 * Metalworking theme: requires a blacksmith, a weaponsmith and an armorer, and limits town size to
 * between SmallTown and SmallCity.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeMetalworking: TownTheme
    {
        public TownThemeMetalworking()
        {
            requiredBuildings.Add(BuildingType.Blacksmith);
            requiredBuildings.Add(BuildingType.Weaponsmith);
            requiredBuildings.Add(BuildingType.Armorer);

            minimumTownSize = TownSize.SmallTown;
            maximumTownSize = TownSize.SmallCity;
        }
    }
}
