/*
 * Defines the stat entry tying Stat.BluntWeapon to the internal name BluntWeaponStat and the
 * display text Blunt Weapon.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BluntWeaponStat : StatData
    {
        public override string GetName()
        {
            return "BluntWeaponStat";
        }

        public override string GetDisplayName()
        {
            return "Blunt Weapon";
        }

        public BluntWeaponStat()
        {
            stat = Stat.BluntWeapon;
        }
    }
}
