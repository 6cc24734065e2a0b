/*
 * Market theme: requires no building but prefers eight trade buildings, from armorer to animal
 * trader, and needs at least a SmallCity. The maximum keeps the LargeCity default.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeMarket: TownTheme
    {
        public TownThemeMarket()
        {
            preferredBuildings.Add(BuildingType.Armorer);
            preferredBuildings.Add(BuildingType.Weaponsmith);
            preferredBuildings.Add(BuildingType.GlassMakersWorkshop);
            preferredBuildings.Add(BuildingType.FinancialHouse);
            preferredBuildings.Add(BuildingType.Jeweler);
            preferredBuildings.Add(BuildingType.Outfitter);
            preferredBuildings.Add(BuildingType.Alchemist);
            preferredBuildings.Add(BuildingType.AnimalTrader);

            minimumTownSize = TownSize.SmallCity;
        }
    }
}
