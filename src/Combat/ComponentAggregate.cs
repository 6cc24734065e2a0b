/*
 * Groups several damage components under one label and sort order and applies them as a single
 * step. Each inner component is measured against the totals as they stood before the group. The
 * summed changes are added only after all have run, so inner components never see one another's
 * results.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage.Combat
{
    public class ComponentAggregate : DamageComponent
    {
        public List<DamageComponent> components;
        public string label;
        public int sortOrder;
        
        /// <summary>
        /// The base type is always Physical; ApplyDamage below works from each inner component's
        /// own type instead.
        /// </summary>
        public ComponentAggregate(List<DamageComponent> components, string label, int sortOrder) : base(DamageType.Physical)
        {
            this.components = components;
            this.label = label;
            this.sortOrder = sortOrder;
        }

        public override void ApplyDamage(Dictionary<DamageType, int> damages, Context context)
        {
            var innerDamage = new Dictionary<DamageType, int>();
            
            foreach (var component in components)
            {

                if (!component.IsApplicable(damages, context)) continue;

                var type = component.damageType;
                var preDamageAmount = damages.GetIfExists(type, 0);
                // Example: with Fire at 10 and two inner Fire components returning 5 and 3, both
                // read 10, so innerDamage holds Fire 8 and the totals end at 18.
                var damageChange = component.CalculateDamageContribution(preDamageAmount, context);
                
                if (damageChange != 0)
                {
                    if (innerDamage.ContainsKey(type))
                    {
                        innerDamage[type] += damageChange;
                    }
                    else
                    {
                        innerDamage[type] = damageChange;
                    }
                }

                // Each inner contribution is recorded, zero included, so the damage log can list
                // the children.
                component.damageContribution = damageChange;
            }
            
            foreach (var (type, amount) in innerDamage)
            {
                if (damages.ContainsKey(type))
                {
                    damages[type] += amount;
                }
                else
                {
                    damages[type] = amount;
                }
            }
        }

        public override void AddComponentTo(List<DamageComponent> components)
        {
            // Adds the children rather than the aggregate, so logs and crit checks see the
            // individual components.
            components.AddRange(this.components);
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            return 0;
        }

        public override bool IsApplicable(Dictionary<DamageType, int> damage, Context context)
        {
            return true;
        }

        public override string GetLabel()
        {
            return label;
        }

        public override int GetSortOrder()
        {
            return sortOrder;
        }
    }
}
