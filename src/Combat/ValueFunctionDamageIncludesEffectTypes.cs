/*
 * A value function whose arguments are a damage instance, a count, and then that many damage
 * types. The contract shows only two type slots followed by an ellipsis, but GetValue reads as
 * many types as the count says, starting at position 2, and delivers true on the first positive
 * amount it finds.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Tells whether a damage instance deals any amount of at least one of several damage types.
    /// </summary>
    public class ValueFunctionDamageIncludesEffectTypes : ValueFunctionBase
    {
        public ValueFunctionDamageIncludesEffectTypes()
        {
            contract.label = "Damage Includes Any Effect Type?";
            contract.AddText("Does ");
            contract.AddRequirement<Damage>("Damage Instance");
            contract.AddText(" include any of ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" damage types: ");
            contract.AddRequirement<DamageType>("DamageType 1");
            contract.AddText(", ");
            contract.AddRequirement<DamageType>("DamageType 2");
            contract.AddText("...?");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            Damage damage = await Extract<Damage>(vars, 0, context);
            int count = await Extract<int>(vars, 1, context);

            // A count of zero or less skips the loop and gives false.
            for (int i = 0; i < count; i++)
            {
                DamageType damageType = await Extract<DamageType>(vars, i + 2, context);
                // The loop stops at the first type with damage, so later types are never
                // extracted: with count 2, if the type at position 2 has damage, position 3 is
                // never evaluated.
                if (damage.GetDamageOfType(damageType) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public override string GetTypeName()
        {
            return "DamageIncludesEffectTypes";
        }
    }
}
