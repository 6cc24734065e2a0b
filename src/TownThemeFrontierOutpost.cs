/*
 * Frontier outpost theme: requires an outfitter, prefers an animal trader and a healer, and caps
 * town size at LargeTown.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeFrontierOutpost : TownTheme
    {
        public TownThemeFrontierOutpost()
        {
            requiredBuildings.Add(BuildingType.Outfitter);
            preferredBuildings.Add(BuildingType.AnimalTrader);
            preferredBuildings.Add(BuildingType.Healer);
            maximumTownSize = TownSize.LargeTown;
        }
    }
}
