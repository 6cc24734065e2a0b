/*
 * A DamageModifier with unchanged construction that reports sort order 20, which sets its place
 * when Damage orders its components.
 */
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ConditionalDamageModifier : DamageModifier
    {
        public ConditionalDamageModifier(DamageModifierTemplate modifier, BattleBuff buff, DamageType damageType) : base(modifier, buff, damageType)
        {
        }

        public override int GetSortOrder()
        {
            return 20;
        }
    }
}
