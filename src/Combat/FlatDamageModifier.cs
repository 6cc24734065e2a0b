/*
 * Marks a damage modifier as flat, with sort order 10, lower than the 30 that
 * PercentageDamageModifier returns; everything else is inherited from DamageModifier.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class FlatDamageModifier : DamageModifier
    {
        public FlatDamageModifier(DamageModifierTemplate modifier, BattleBuff buff, DamageType damageType) : base(modifier, buff, damageType)
        {
        }

        public override int GetSortOrder()
        {
            return 10;
        }
    }
}
