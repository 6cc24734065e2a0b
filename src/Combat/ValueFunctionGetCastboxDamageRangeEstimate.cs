/*
 * Turns a base damage range into an estimated range by running the single-value damage calculation
 * twice, once for each end, with the same type, source and context. The two results are packed
 * into a new Range in min, max order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetCastboxDamageRangeEstimate : ValueFunctionBase
    {
        public ValueFunctionGetCastboxDamageRangeEstimate()
        {
            contract.label = "Get Damage Range Estimate (castbox)";
            contract.AddText("Get damage range estimate for ");
            contract.AddRequirement<Range>("BaseRange");
            contract.AddText(" ");
            contract.AddRequirement<DamageType>("Type");
            contract.AddText(" damage from ");
            contract.AddRequirement<IDamageSource>("Source");
            contract.AddText(".");
            contract.deliverType = typeof(Range);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            Range baseDamageRange = await Extract<Range>(vars, 0, context);
            DamageType damageType = await Extract(vars, 1, context, DamageType.Arcane);
            IDamageSource source = await Extract<IDamageSource>(vars, 2, context);

            // If min and max carry fractions, the casts to int drop them, so a base range of 3.7
            // to 8.2 is calculated as 3 and 8.
            int baseDamageStart = (int)baseDamageRange.min;
            int baseDamageEnd = (int)baseDamageRange.max;

            Damage minDamage = new Damage(baseDamageStart, damageType, source, context, "attacked");
            Damage maxDamage = new Damage(baseDamageEnd, damageType, source, context, "attacked");

            // Each end is calculated on its own and awaited in turn. The results are not compared
            // or swapped, so the Range holds whatever the two calculations return.
            int minEstimate = await minDamage.CalculateDamage(context);
            int maxEstimate = await maxDamage.CalculateDamage(context);

            return new Range(minEstimate, maxEstimate);
        }

        public override string GetTypeName()
        {
            return "GetCastboxDamageRangeEstimate";
        }
    }
}
