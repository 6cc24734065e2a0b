/*
 * Abstract base for damage modifiers that are built from a template and owned by a buff. Create
 * lower-cases the template's modifier type, converts its damage type, and picks one of four
 * subclasses. Both applicability and contribution evaluate template expressions in a context split
 * from the buff's context and the incoming one.
 */
using Archmage;
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System.Collections.Generic;

namespace Archmage.Combat
{
    public abstract class DamageModifier : DamageComponent
    {
        protected EvaluateValue query;
        private List<EvaluateValue> prerequisites;
        public BattleBuff buff;

        public DamageModifier(DamageModifierTemplate modifier, BattleBuff buff, DamageType damageType) : base(damageType)
        {
            query = modifier.value;
            prerequisites = modifier.prerequisites;

            this.buff = buff;
        }

        public override bool IsApplicable(Dictionary<DamageType, int> damage, Context context)
        {
            // Result blocks until the split context task finishes. Every prerequisite must
            // evaluate to true, so an empty list makes the modifier always apply.
            var damageContext = Battle.CreateSplitContext(buff.context, context, "Damage Modifier").Result;

            foreach(var p in prerequisites)
            {
                if(p.Get<bool>(damageContext) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            var damageContext = Battle.CreateSplitContext(buff.context, context, "Damage Modifier").Result;
            // The template's value expression is the whole contribution, and the incoming damage
            // argument is not read here.
            return query.Get<int>(damageContext);
        }

        public override string GetLabel()
        {
            return buff.name;
        }

        public static DamageModifier Create(DamageModifierTemplate modifier, BattleBuff buff)
        {
            // Lower-casing makes the match case-insensitive, so "Flat" and "FLAT" both pick the
            // flat modifier.
            string modifierType = modifier.modifierType.ToLower();
            if(TypeConverterManager.TryConvertTo(modifier.damageType, out DamageType damageType))
            {
                DamageModifier instance;
                switch (modifierType)
                {
                    case "flat":
                        instance = new FlatDamageModifier(modifier, buff, damageType);
                        break;
                    case "conditional":
                        instance = new ConditionalDamageModifier(modifier, buff, damageType);
                        break;
                    // "percentage" and "percent" are separate keys that build different
                    // subclasses.
                    case "percentage":
                        instance = new PercentageDamageModifier(modifier, buff, damageType);
                        break;
                    case "percent":
                        instance = new SimplePercentageDamageModifier(modifier, buff, damageType);
                        break;
                    // An unknown modifier type throws, while a damage type that fails to convert
                    // returns null below.
                    default:
                        throw new System.NotImplementedException();
                }
                return instance;
            }
            return null;
        }
    }
}
