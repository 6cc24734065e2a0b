/*
 * Stat data for the Dodge stat: the constructor sets the stat, and the overrides return the
 * internal name and display name.
 */
using Archmage;

namespace Archmage.Combat
{
    public class DodgeStat : StatData
    {
        public override string GetName()
        {
            return "DodgeStat";
        }

        public override string GetDisplayName()
        {
            return "Dodge";
        }

        public DodgeStat()
        {
            stat = Stat.Dodge;
        }
    }
}
