/*
 * Base for one step in a damage calculation: a subclass says whether it applies and how much it
 * changes the running amount of its type. ApplyDamage then adds that change to the shared per-type
 * totals.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage.Combat
{
    public abstract class DamageComponent
    {
        public DamageType damageType;
        public int damageContribution;

        public abstract bool IsApplicable(Dictionary<DamageType, int> damage, Context context);
        public abstract int CalculateDamageContribution(int damage, Context context);
        public abstract string GetLabel();
        public abstract int GetSortOrder();

        protected DamageComponent(DamageType damageType)
        {
            this.damageType = damageType;
        }
        
        public virtual void ApplyDamage(Dictionary<DamageType, int> damages, Context context)
        {
            var preDamageAmount = damages.GetIfExists(damageType, 0);
            damageContribution = CalculateDamageContribution(preDamageAmount, context);
            
            // A zero contribution adds no key, so a type whose contributions are all zero stays
            // absent and later CritDamage checks for it fail.
            if (damageContribution != 0)
            {
                if (damages.ContainsKey(damageType))
                {
                    damages[damageType] += damageContribution;
                }
                else
                {
                    damages[damageType] = damageContribution;
                }
            }
        }

        /// <summary>
        /// ComponentAggregate overrides this to add its children instead.
        /// </summary>
        public virtual void AddComponentTo(List<DamageComponent> components)
        {
            components.Add(this);
        }
    }
}
