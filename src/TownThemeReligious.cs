/*
 * Religious theme: adds no buildings and keeps every base default.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeReligious: TownTheme
    {
        public TownThemeReligious()
        {
        }
    }
}
