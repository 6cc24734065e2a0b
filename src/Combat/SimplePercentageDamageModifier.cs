using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    /// <summary>
    /// Data type "percent": the value is a plain percentage of the running total of its type, so
    /// 25 on 20 damage adds 5 and -50 takes half away. The int cast truncates toward zero.
    /// </summary>
    public class SimplePercentageDamageModifier : DamageModifier
    {
        public SimplePercentageDamageModifier(DamageModifierTemplate modifier, BattleBuff buff, DamageType damageType) : base(modifier, buff, damageType)
        {
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            return (int)(damage * base.CalculateDamageContribution(damage, context).ToPercent());
        }

        /// <summary>
        /// Sorts with the percentage modifiers, after flat ones at 10.
        /// </summary>
        public override int GetSortOrder()
        {
            return 30;
        }
    }
}
