/*
 * Defines the stat entry tying Stat.CritDamage to the internal name CritDamageStat and the display
 * text Critical Damage.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CritDamageStat : StatData
    {
        public override string GetName()
        {
            return "CritDamageStat";
        }

        public override string GetDisplayName()
        {
            return "Critical Damage";
        }

        public CritDamageStat()
        {
            stat = Stat.CritDamage;
        }
    }
}
