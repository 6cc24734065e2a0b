/*
 * Stat data bound to Stat.Weapons, with internal name "WeaponsStat" and display name "Weapon
 * Skill".
 */
namespace Archmage.Combat
{
    public class WeaponsStat : StatData
    {
        public override string GetName()
        {
            return "WeaponsStat";
        }

        public override string GetDisplayName()
        {
            return "Weapon Skill";
        }

        public WeaponsStat()
        {
            stat = Stat.Weapons;
        }
    }
}
