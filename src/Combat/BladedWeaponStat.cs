/*
 * Defines the stat entry tying Stat.BladedWeapon to the internal name BladedWeaponStat and the
 * display text Bladed Weapon.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BladedWeaponStat : StatData
    {
        public override string GetName()
        {
            return "BladedWeaponStat";
        }

        public override string GetDisplayName()
        {
            return "Bladed Weapon";
        }

        public BladedWeaponStat()
        {
            stat = Stat.BladedWeapon;
        }
    }
}
