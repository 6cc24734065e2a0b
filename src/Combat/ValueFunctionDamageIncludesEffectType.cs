/*
 * A value function with a damage instance and a damage type as arguments that delivers a bool. The
 * contract lays out the sentence and its two slots, and GetValue reads them by position and asks
 * the damage for its amount of that type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Tells whether a damage instance deals any amount of one damage type.
    /// </summary>
    public class ValueFunctionDamageIncludesEffectType : ValueFunctionBase
    {
        public ValueFunctionDamageIncludesEffectType()
        {
            contract.label = "Damage Includes Effect Type?";
            contract.AddText("Does ");
            contract.AddRequirement<Damage>("Damage Instance");
            contract.AddText(" include ");
            contract.AddRequirement<DamageType>("DamageType");
            contract.AddText(" damage?");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            Damage damage = await Extract<Damage>(vars, 0, context);
            DamageType damageType = await Extract<DamageType>(vars, 1, context);

            // Only a positive amount counts, so a zero or negative amount for the type gives
            // false.
            return damage.GetDamageOfType(damageType) > 0;
        }

        public override string GetTypeName()
        {
            return "DamageIncludesEffectType";
        }
    }
}
