/*
 * Defines the stat entry tying Stat.CraftWeapon to the internal name CraftWeaponStat and the
 * display text Weapon Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftWeaponStat : StatData
    {
        public override string GetName()
        {
            return "CraftWeaponStat";
        }

        public override string GetDisplayName()
        {
            return "Weapon Crafting";
        }

        public CraftWeaponStat()
        {
            stat = Stat.CraftWeapon;
        }
    }
}
