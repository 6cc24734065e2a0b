/*
 * Defines a value function that gathers BuffStatAdjustmentTemplate values into a list: slot 0
 * gives the count, and the templates follow in the next slots.
 */
using System;
using System.Collections.Generic;
using Archmage.DataStructure;
using System.Threading.Tasks;
using Archmage.BuffSystem;

namespace Archmage
{

    public class ValueFunctionCreateBuffStatAdjustmentList : ValueFunctionBase
    {

        public ValueFunctionCreateBuffStatAdjustmentList()
        {
            contract.label = "Create a BuffTemplate StatAdjustment List";
            contract.description = "Creates a list of components with the given values.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Length");
            contract.AddText(" with ");
            contract.deliverType = typeof(List<BuffStatAdjustmentTemplate>);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var list = new List<BuffStatAdjustmentTemplate>();

            int length = await Extract<int>(vars, 0, context, 0);

            // The loop starts at 1 to skip the count slot. A length of 3 reads slots 1, 2 and 3,
            // and a length of 0 or less returns an empty list.
            for (int i = 1; i < length + 1; i++)
            {
                // Each extracted value is added as returned, so a null stays in the list as an
                // element.
                var element = await Extract<BuffStatAdjustmentTemplate>(vars, i, context, null);

                list.Add(element);
            }

            return list;
        }

        public override string GetTypeName()
        {
            return "CreateBuffStatAdjustmentList";
        }
    }
}
