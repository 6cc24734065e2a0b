/*
 * A damage component that can multiply the running damage of its type. On its first check against
 * a type already present in the totals, it rolls once with utility.d100 and keeps that roll for
 * all later checks. It counts as a crit when the roll is at most critChance.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CritDamage : DamageComponent
    {
        private int critChance;
        private int critMultiplier;
        private int roll = -1;

        public CritDamage(int chance, int multiplier, DamageType damageType) : base(damageType)
        {
            critChance = chance;
            critMultiplier = multiplier;
        }
        public override bool IsApplicable(Dictionary<DamageType, int> damage, Context context)
        {
            if (!damage.ContainsKey(damageType)) return false;

            if (roll == -1) roll = utility.d100();
            
            return roll <= critChance;
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            // Returns only the added part: 10 damage with multiplier 2 gives 20 minus 10, so a
            // contribution of 10.
            return (damage * critMultiplier) - damage;
        }

        public override string GetLabel()
        {
            return "Crit!";
        }

        public override int GetSortOrder()
        {
            return 40;
        }
    }
}
