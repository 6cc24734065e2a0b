/*
 * Stat data for the Damage stat: the constructor sets the stat, and the overrides return the
 * internal name and display name.
 */
using Archmage;

namespace Archmage.Combat
{
    public class DamageStat : StatData
    {
        public override string GetName()
        {
            return "DamageStat";
        }

        public override string GetDisplayName()
        {
            return "Damage";
        }

        public DamageStat()
        {
            stat = Stat.Damage;
        }
    }
}
