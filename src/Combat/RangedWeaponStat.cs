/*
 * Declares the ranged weapon stat, tying Stat.RangedWeapon to the name "Ranged Weapon".
 */
namespace Archmage.Combat
{
    public class RangedWeaponStat : StatData
    {
        public override string GetName() => nameof(RangedWeaponStat);
        public override string GetDisplayName() => "Ranged Weapon";

        public RangedWeaponStat()
        {
            stat = Stat.RangedWeapon;
        }
    }
}
