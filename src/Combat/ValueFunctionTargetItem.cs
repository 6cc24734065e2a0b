/*
 * Value function that exposes the target item held in the evaluation context and declares Item as
 * its delivered type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetItem : ValueFunctionBase
    {
        public ValueFunctionTargetItem()
        {
            contract.label = "Target Item";
            contract.AddText("Return target item.");
            contract.deliverType = typeof(Item);
        }

        /// <summary>
        /// Ignores vars and returns context.Get, with this class and Item as type arguments.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetItem, Item>();
        }

        public override string GetTypeName()
        {
            return "TargetItem";
        }
    }
}
