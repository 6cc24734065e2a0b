/*
 * Noble theme: requires a jeweler, a tailor and a financial house, with SmallCity as its minimum
 * town size.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeNoble: TownTheme
    {
        public TownThemeNoble()
        {
            requiredBuildings.Add(BuildingType.Jeweler);

            requiredBuildings.Add(BuildingType.Tailor);
            requiredBuildings.Add(BuildingType.FinancialHouse);
            minimumTownSize = TownSize.SmallCity;
        }
    }
}
