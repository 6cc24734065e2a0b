/*
 * A damage component that scales damage of one type by a stored resistance. A negative resistance
 * is labelled as a vulnerability.
 */
using Archmage;
using Archmage.DataStructure;
using Defiance;
using System.Collections.Generic;

namespace Archmage.Combat
{
    public class DamageResistance : DamageComponent
    {
        private int resistance;

        public DamageResistance(int resistance, DamageType damageType) : base(damageType)
        {
            this.resistance = resistance;
        }

        public override bool IsApplicable(Dictionary<DamageType, int> damage, Context context)
        {
            return damage.ContainsKey(damageType);
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            // The percent is negated, so positive resistance lowers damage and negative resistance
            // raises it. The int cast truncates the product toward zero.
            float percent = -resistance.ToPercent();
            return (int)(damage * percent);
        }

        public override string GetLabel()
        {
            return resistance < 0 ? "Vulnerability" : "Resistance";
        }

        // go after raw damage (not flat modifiers) but before immunity and shield
        public override int GetSortOrder()
        {
            return 50;
        }
    }
}
