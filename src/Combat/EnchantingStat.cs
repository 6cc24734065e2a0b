/*
 * Stat data for the Enchanting stat: the constructor sets the stat, and the overrides return the
 * internal name and display name.
 */
using Archmage;

namespace Archmage.Combat
{
    public class EnchantingStat : StatData
    {
        public override string GetName()
        {
            return "EnchantingStat";
        }

        public override string GetDisplayName()
        {
            return "Enchanting";
        }

        public EnchantingStat()
        {
            stat = Stat.Enchanting;
        }
    }
}
