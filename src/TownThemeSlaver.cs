/*
 * Slaver theme: requires one slaver building and keeps the default sizes.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeSlaver: TownTheme
    {
        public TownThemeSlaver()
        {
            requiredBuildings.Add(BuildingType.Slaver);
        }
    }
}
