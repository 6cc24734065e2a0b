/*
 * Answers whether a damage instance includes any amount of a given type. The type is the first
 * argument and the damage the second.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetDamageHas : ValueFunctionBase
    {
        public ValueFunctionTargetDamageHas()
        {
            contract.label = "Has Damage Type?";
            contract.description =
                "Returns whether the target damage is of a certain type.";

            contract.AddText("includes ");
            contract.AddRequirement<DamageType>("DamageType");
            contract.AddText(" damage from");
            contract.AddRequirement<Damage>("Damage Instance");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            DamageType damageType = await Extract<DamageType>(vars, 0, context);
            Damage damage = await Extract<Damage>(vars, 1, context);

            // The test is strictly greater than zero. An amount of 0 of the requested type, or a
            // negative amount, gives false, while 1 or more gives true.
            return damage.GetDamageOfType(damageType) > 0;
        }

        public override string GetTypeName()
        {
            return "IsDealingDamageOfType";
        }
    }
}
