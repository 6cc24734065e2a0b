/*
 * Builds the right Evaluate subclass from a JSON object by checking for keys in a fixed order:
 * value function, static value, action, then event. The first match wins, so an object holding
 * both "valueFunction" and "staticValue" becomes a value function. An object with none of these
 * keys throws.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    public static class EvaluateParser
    {
        public static Evaluate ParseEval(JObject jsonObject, Trigger triggerParent = null, Type typeExpecting = null) {
            if (jsonObject.ContainsKey("valueFunction") || jsonObject.ContainsKey("valueFunctionAlias")) {
                return new EvaluateValueFunction(jsonObject, triggerParent);
            }

            if (jsonObject.ContainsKey("staticValue")) {
                return new EvaluateStaticValue(jsonObject, triggerParent);
            }
            
            if (jsonObject.ContainsKey("action") || jsonObject.ContainsKey("actionAlias")) {
                return new ActionEvaluate(jsonObject, triggerParent);
            }

            if (jsonObject.ContainsKey("event") || jsonObject.ContainsKey("eventAlias")) {
                return new EventEvaluate(jsonObject, triggerParent);
            }

            throw new NotImplementedException($"Could not parse to an evaluate: {jsonObject}");
        }

        public static void OutputAllSupportedTypeData() {
            var outputA = ActionManager.GetAllActionData();
        }
    }
}
