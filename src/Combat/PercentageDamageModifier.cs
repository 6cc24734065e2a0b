/*
 * Marks a damage modifier as percentage-based, with sort order 30, above the 10 that
 * FlatDamageModifier returns; all other behavior comes from DamageModifier.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class PercentageDamageModifier : DamageModifier
    {
        public PercentageDamageModifier(DamageModifierTemplate modifier, BattleBuff buff, DamageType damageType) : base(modifier, buff, damageType)
        {
        }

        public override int GetSortOrder()
        {
            return 30;
        }
    }
}
