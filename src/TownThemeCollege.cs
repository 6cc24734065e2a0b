/*
 * College theme: requires a conclave, an alchemist and a papermaker, with SmallTown as its minimum
 * size.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeCollege: TownTheme
    {
        public TownThemeCollege()
        {
            requiredBuildings.Add(BuildingType.Conclave);
            requiredBuildings.Add(BuildingType.Alchemist);
            requiredBuildings.Add(BuildingType.Papermaker);

            minimumTownSize = TownSize.SmallTown;
        }
    }
}
