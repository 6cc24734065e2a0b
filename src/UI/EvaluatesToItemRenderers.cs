/*
 * Hands evaluated UI items to render callbacks, choosing the callback by the type each item refers
 * to. Callers register one callback per type with Add, then call Run on one item or a list. Run
 * awaits the item's type lookup, finds the matching callback in the shared dictionary and invokes
 * it with the item and context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.UI
{
    public class EvaluatesToItemRenderers
    {
        private Dictionary<Type, Action<EvaluateValue, Context>> typeItemRenderers = new Dictionary<Type, Action<EvaluateValue, Context>>();

        public void Add<T>(Action<EvaluateValue, Context> action)
        {
            // Registering a type that is already present replaces its earlier callback.
            typeItemRenderers[typeof(T)] = action;
        }

        public async Task Run(EvaluateValue item, Context context)
        {
            // Items that are not an EvaluateValueFunction are skipped without any log.
            if (item is EvaluateValueFunction evaluateValueFunction)
            {
                Type type = await evaluateValueFunction.GetRefType(context);
                typeItemRenderers.TryGetValue(type, out var action);
                // When no callback is registered for the type, an error is logged and nothing is
                // invoked, so the item renders nothing.
                if (action == null)
                {
                    DLogger.Error($"\"{type?.ToString() ?? "NULL"}\" not found in this {nameof(EvaluatesToItemRenderers)}.");
                }
                action?.Invoke(evaluateValueFunction, context);
            }
        }

        public async Task Run(List<EvaluateValue> evaluateValues, Context context)
        {
            // Items are awaited one at a time, so callbacks run in list order and each finishes
            // before the next starts.
            foreach (EvaluateValue evaluateValue in evaluateValues)
            {
                await Run(evaluateValue, context);
            }
        }
    }
}
