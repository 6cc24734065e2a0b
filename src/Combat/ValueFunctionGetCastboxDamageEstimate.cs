/*
 * Estimates what a base amount of a given damage type from a given source comes to. It builds a
 * Damage from the three extracted arguments and runs that object's own calculation against the
 * current context. The integer returned is the calculated figure, not the base amount.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetCastboxDamageEstimate : ValueFunctionBase
    {
        public ValueFunctionGetCastboxDamageEstimate()
        {
            contract.label = "Get Damage Estimate (castbox)";
            contract.AddText("Get damage estimate for ");
            contract.AddRequirement<int>("BaseAmount");
            contract.AddText(" ");
            contract.AddRequirement<DamageType>("Type");
            contract.AddText(" damage from ");
            contract.AddRequirement<IDamageSource>("Source");
            contract.AddText(".");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int baseAmount = await Extract<int>(vars, 0, context);
            // Passing DamageType.Arcane as a fourth argument also lets the compiler infer
            // DamageType as Extract's type parameter.
            DamageType damageType = await Extract(vars, 1, context, DamageType.Arcane);
            IDamageSource source = await Extract<IDamageSource>(vars, 2, context);

            // This method does not store the Damage built here; only the result of CalculateDamage
            // leaves it.
            Damage damage = new Damage(baseAmount, damageType, source, context, "attacked");
            return await damage.CalculateDamage(context);
        }

        public override string GetTypeName()
        {
            return "GetCastboxDamageEstimate";
        }
    }
}
