/*
 * Developer console commands, marked for the QFSW Quantum Console, that act on the global
 * registries of actions, events and value functions. One command runs a registered action outside
 * any context. The other serializes the contract of every registered event, value function and
 * action into a single JSON file.
 */
using System.Collections.Generic;
using System.IO;
using Archmage.DataStructure;
using Newtonsoft.Json.Linq;
using QFSW.QC;
using UnityEngine;
using DLogger = Defiance.DLogger;
using DLoggerExts = Defiance.DLoggerExts;

namespace Archmage.DataStructure
{
    [CommandPrefix("DataStructure.")]
    public static class DeveloperTools
    {
        [Command]
        [CommandDescription("Run the given Action globally, without a context.")]
        public static async void RunAction(string action, string a = null, string b = null, string c = null, string d = null, string e = null) {
            var actionRef = ActionManager.GetAction(action);
            
            // The list always holds five static-value arguments, so any argument left out on the
            // console is passed as a static value of null.
            var args = new List<Evaluate>();
            args.Add(new EvaluateStaticValue(a));
            args.Add(new EvaluateStaticValue(b));
            args.Add(new EvaluateStaticValue(c));
            args.Add(new EvaluateStaticValue(d));
            args.Add(new EvaluateStaticValue(e));

            // The null second argument means the action runs with no context.
            await DLoggerExts.DLogMultithreadedExceptions(actionRef.Execute(args, null));
        }

        /// <summary>
        /// Exports all active events, valueFunctions, and actions used in the game.
        /// </summary>
        [Command]
        [CommandDescription("Exports all active contracts for events, value functions, and actions used throughout the game.")]
        public static void ExportAllActiveContracts() {
            // The output is one object with three arrays under the keys "events", "valueFunctions"
            // and "actions".
            var result = new JObject();

            var eventContracts = new List<JObject>();
            foreach (var eventBase in EventManager.GetAllEvents())
                eventContracts.Add(eventBase.Serialize());
            result.Add("events", JToken.FromObject(eventContracts));

            var valueFunctionContracts = new List<JObject>();
            foreach (var valueFunctionBase in ValueFunctionManager.GetAllValueFunctions()) 
                valueFunctionContracts.Add(valueFunctionBase.Serialize());
            result.Add("valueFunctions", JToken.FromObject(valueFunctionContracts));

            var actionContracts = new List<JObject>();
            foreach (var actionBase in ActionManager.GetAllActions()) 
                actionContracts.Add(actionBase.Serialize());
            result.Add("actions", JToken.FromObject(actionContracts));

            // The file goes under Unity's persistent data path, and File.WriteAllText overwrites
            // any previous export.
            var filePath = Application.persistentDataPath + "/" + "EvaluateContracts.json";
            File.WriteAllText(filePath, result.ToString());

            Debug.Log($"Output json to {filePath}");
        }

    }
}
