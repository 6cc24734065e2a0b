/*
 * A damage component that cancels damage of one type. It applies whenever the damage dictionary
 * has a key for that type, even when the amount there is zero, and it contributes the negative of
 * whatever damage it is given.
 */
using Archmage;
using Archmage.DataStructure;
using System.Collections.Generic;

namespace Archmage.Combat
{
    public class DamageImmunity : DamageComponent
    {
        public BattleBuff buff;

        public DamageImmunity(DamageType damageType) : base(damageType)
        {
        }

        public DamageImmunity(DamageType damageType, BattleBuff buff) : base(damageType)
        {
            this.buff = buff;
        }

        public override bool IsApplicable(Dictionary<DamageType, int> damage, Context context)
        {
            return damage.ContainsKey(damageType);
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            return -damage; // this happens last so this is to negate all damage
        }

        public override string GetLabel()
        {
            // With no buff attached, the label falls back to the fixed text below.
            if (buff != null)
            {
                return buff.name;
            }

            return "Immune";
        }

        /// <summary>
        /// 100 is higher than the 50 that resistance returns, which matches the existing note that
        /// immunity happens last.
        /// </summary>
        public override int GetSortOrder()
        {
            return 100;
        }
    }
}
