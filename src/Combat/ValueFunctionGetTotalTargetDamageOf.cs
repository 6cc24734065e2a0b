/*
 * Reads how much of one damage type a damage instance carries and returns that integer directly.
 * The type is the first argument and the damage the second, matching the constructor's requirement
 * order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetTotalTargetDamageOf : ValueFunctionBase
    {
        public ValueFunctionGetTotalTargetDamageOf()
        {
            contract.label = "How much damage are we dealing of a certain type";
            contract.description =
                "Returns the amount of damage of a certain type.";

            contract.AddText("amount of ");
            contract.AddRequirement<DamageType>("DamageType");
            contract.AddText(" damage being dealt by");
            contract.AddRequirement<Damage>("Damage");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            DamageType damageType = await Extract<DamageType>(vars, 0, context);
            Damage damage = await Extract<Damage>(vars, 1, context);

            // The raw figure is returned, unlike the boolean check that compares this amount
            // against zero. For example, a damage carrying 5 of the requested type gives 5.
            return damage.GetDamageOfType(damageType);
        }


        public override string GetTypeName()
        {
            return "GetTotalDamageOfType";
        }
    }
}
