/*
 * Computes one hit's damage by running an ordered list of components over a per-type running
 * total. The constructor gathers base damage, the source's buff and crit modifiers and, when a
 * target is given, the target's incoming modifiers. CalculateDamage sorts them, lets each
 * applicable one change the totals and keeps the applied ones for reporting. The getters, IsCrit
 * and GetLog read those totals and applied components, so they reflect a calculation only after
 * CalculateDamage has run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat
{
    public class Damage
    {
        private List<DamageComponent> potentialComponents = new List<DamageComponent>();
        
        private BattleObject target;
        public IDamageSource source;
        private string verb;
        private List<DamageComponent> components = new List<DamageComponent>();
        
        private Dictionary<DamageType, int> totalDamage = new Dictionary<DamageType, int>();
        
        public Damage(int amount, DamageType type, BattleObject target, IDamageSource source,
            Context context, string verb = "attacked")
        {
            potentialComponents.Add(new BaseDamage(amount, type));
            potentialComponents.AddRange(source?.GetBuffModifiers(context) ?? new List<DamageComponent>());
            potentialComponents.AddRange(source?.GetCritModifiers() ?? new List<CritDamage>());
            potentialComponents.AddRange(target.GetIncomingModifiers(context));
            this.target = target;
            this.source = source;
            this.verb = verb;
        }

        /// <summary>
        /// Only base damage and the source's buff modifiers are gathered here; crit and incoming
        /// modifiers are left out and target stays null.
        /// </summary>
        public Damage(int amount, DamageType type, IDamageSource source, Context context, string verb = "attacked") // not being received by target
        {
            potentialComponents.Add(new BaseDamage(amount, type));
            if(source != null) potentialComponents.AddRange(source.GetBuffModifiers(context));
            this.source = source;
            this.verb = verb;
        }

        public async Task<int> CalculateDamage(Context context)
        {
            // Ascending sort order fixes when each component acts: a ConditionalDamageModifier at
            // 20 changes the totals before a CritDamage at 40 multiplies them.
            potentialComponents = potentialComponents.OrderBy(x => x.GetSortOrder()).ToList();
            
            foreach (var modifier in potentialComponents)
            {
                Context buffContext;
                
                if (modifier is DamageModifier buff)
                {
                    // A DamageModifier's context is built from both its buff's context and the
                    // damage context; every other component gets a child of the damage context.
                    buffContext = Battle.CreateSplitContext(buff.buff.context, context, "Damage Modifier").Result;
                }
                else
                {
                    buffContext = context.CreateChildContext("Damage Modifier");
                }
                
                // Registers this Damage in the component's context so its checks can look up the
                // damage being built.
                await buffContext.Set<ValueFunctionTargetDamage>(this);
                
                // A skipped component is never added to components, so it does not count for
                // IsCrit or appear in GetLog.
                if (!modifier.IsApplicable(totalDamage, buffContext)) continue;
                
                modifier.ApplyDamage(totalDamage, buffContext);
                modifier.AddComponentTo(components);
            }
            
            return GetFinalDamageAmount();
        }

        public int GetFinalDamageAmount()
        {
            return totalDamage.Values.Sum();
        }

        public int GetDamageOfType(DamageType damageType)
        {
            // A type that never received a nonzero contribution is absent and yields 0.
            totalDamage.TryGetValue(damageType, out var damageAmount);
            return damageAmount;
        }

        public Dictionary<DamageType, int> GetDamagesByType()
        {
            // Returns a copy, so callers can change it without affecting this damage.
            return new Dictionary<DamageType, int>(totalDamage);
        }

        public bool IsCrit(DamageType type)
        {
            return components.OfType<CritDamage>().Where(x => x.damageType == type).Any();
        }

        public string GetLog(string indent)
        {
            var log = "";
            var originalDamageTypes = new Dictionary<DamageType,int>();
            var damageTypes = components.Select(x => x.damageType).Distinct().ToList();
            
            foreach (var type in damageTypes)
            {
                // Summing contributions per type rebuilds each type's total from the applied
                // components, e.g. base 10 plus crit +10 gives 20 for that type.
                var preDamageAmount = components.Where(x => x.damageType == type).Sum(x => x.damageContribution);
                
                originalDamageTypes.Add(type, preDamageAmount);
            }

            var targetName = BattleLog.GetName(target);
            
            var iterated = false;
            foreach (var type in damageTypes)
            {
                var damageAmount = originalDamageTypes[type];
                // Types whose contributions cancel out to zero get no line.
                if (damageAmount == 0) continue;

                var linebreak = "\n";
                if (!iterated)
                {
                    linebreak = "";
                    iterated = true;
                }
                
                var damageString = Tag.EffectTypeColor(type, $"{damageAmount} {type} damage");

                log += $"{linebreak}{indent}{targetName} took {damageString}.";
                
                if (source is BattleBuff buff)
                {
                    var sourceName = BattleLog.GetName(buff);
                    log += $" ({sourceName})";
                }

                var components = this.components.Where(x => x.damageType == type).FirstOrDefault();
                var clampedDamage = components.damageContribution;
                
                // When the total equals the first applied component's contribution, as with
                // unmodified base damage, the breakdown is skipped; otherwise each component of
                // the type is listed with its sign, e.g. +10 and +10 for base and crit.
                if (damageAmount == clampedDamage) continue;

                foreach (var component in this.components.Where(x => x.damageType == type))
                {
                    var amount = component.damageContribution;
                    var sign = amount > 0 ? "+" : "-";
                    log += $"\n{indent}  {sign}{Mathf.Abs(amount)} ({component.GetLabel()})";
                }
            }
            
            return log;
        }
    }
}
