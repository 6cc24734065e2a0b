/*
 * Defines a value function that builds a BuffStatAdjustmentTemplate from four inputs: a Stat, a
 * percent adjustment, a flat amount and an experience gain percent. GetValue reads slots 0 to 3 in
 * the order the constructor declares them and copies each value into one template property.
 */
using System;
using System.Collections.Generic;
using Archmage.DataStructure;
using System.Threading.Tasks;
using Archmage.BuffSystem;

namespace Archmage
{

    public class ValueFunctionCreateBuffStatAdjustment : ValueFunctionBase
    {

        public ValueFunctionCreateBuffStatAdjustment()
        {
            contract.label = "Create a Buff StatAdjustment";
            contract.description = "Returns a Buff StatAdjustment.";
            contract.AddText("Create a Buff StatAdjustment for Stat ");
            contract.AddRequirement<Stat>("stat");
            contract.AddText(", with a percent adjustment of ");
            contract.AddRequirement<int>("PercentAdjust");
            contract.AddText(", flat adjustment of ");
            contract.AddRequirement<int>("AmountAdjust");
            contract.AddText(", and exp gain percent adjustment of ");
            contract.AddRequirement<int>("ExpGainsAdjust");
            contract.AddText(".");
            contract.deliverType = typeof(BuffStatAdjustmentTemplate);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Each Extract call here passes Stat.None or 0 as its last argument, where the
            // reference-type functions pass null.
            Stat stat = await Extract<Stat>(vars, 0, context, Stat.None);
            int percentAdjust = await Extract<int>(vars, 1, context, 0);
            int amountAdjust = await Extract<int>(vars, 2, context, 0);
            // slotAdjust holds slot 3, the ExpGainsAdjust input, and fills
            // AdjustEXPGainsByPercentage. Inputs 10, 5 and 20 give AdjustByPercent 10,
            // AdjustByAmount 5 and AdjustEXPGainsByPercentage 20.
            int slotAdjust = await Extract<int>(vars, 3, context, 0);

            return new BuffStatAdjustmentTemplate()
            {
                Stat = stat,
                AdjustByPercent = percentAdjust,
                AdjustByAmount = amountAdjust,
                AdjustEXPGainsByPercentage = slotAdjust
            };
        }

        public override string GetTypeName()
        {
            return "CreateBuffStatAdjustment";
        }
    }
}
