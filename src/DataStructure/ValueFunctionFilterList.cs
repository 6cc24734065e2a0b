/*
 * Filters a list. GetValue takes the list and the condition, then checks the condition once per
 * item in a child "loop" context that holds the item and its index. Items for which the condition
 * is true go, in their original order, into a new list of the source's runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Keeps the items of a list for which a condition holds, like Where() in linq.
    /// </summary>
    public class ValueFunctionFilterList : ValueFunctionBase
    {
        public ValueFunctionFilterList() : base()
        {
            contract.label = "Filter List";
            contract.description = "Returns a new list with the items for which the condition is true. The condition reads the item through Target Loop Item.";
            contract.AddText("Return the items of ");
            contract.AddRequirement<IList>("List");
            contract.AddText(" for which ");
            contract.AddRequirement<EvaluateValue>("Condition");
            contract.AddText(" is true.");

            contract.deliverType = typeof(IList);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var items = await Extract<IList>(vars, 0, context);
            var condition = await ExtractEvaluate<EvaluateValue>(vars, 1, context);

            // The new list has the same type as the old one, so a List<int> stays a List<int>.
            var result = (IList) Activator.CreateInstance(items.GetType());
            // One child context serves every item. Each pass overwrites the item and index before
            // the condition runs.
            var loopContext = context.CreateChildContext("loop");
            // Example: [3, 8, 5] with the condition "item > 4" gives [8, 5]. An empty list gives
            // an empty list.
            for (int i = 0; i < items.Count; i++)
            {
                await loopContext.Set<ValueFunctionTargetLoopItem>(items[i]);
                await loopContext.Set<ValueFunctionTargetLoopIndex>(i);
                // The condition runs in loopContext, so Target Loop Item resolves to the current
                // item.
                if (await Extract<bool>(condition, loopContext))
                {
                    result.Add(items[i]);
                }
            }

            return result;
        }

        public override string GetTypeName()
        {
            return "FilterList";
        }
    }
}
