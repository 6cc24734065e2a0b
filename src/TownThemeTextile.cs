/*
 * Textile theme: requires a tailor and a weaver, for towns from SmallTown up to SmallCity.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeTextile : TownTheme
    {
        public TownThemeTextile()
        {
            requiredBuildings.Add(BuildingType.Tailor);
            requiredBuildings.Add(BuildingType.Weaver);
            minimumTownSize = TownSize.SmallTown;
            maximumTownSize = TownSize.SmallCity;
        }
    }
}
