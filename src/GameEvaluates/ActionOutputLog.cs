/*
 * Script action that writes a message supplied by the script to the Unity console through
 * Debug.Log.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
namespace Archmage.GameEvaluates
{
    public class ActionOutputLog : ActionBase
    {
        public ActionOutputLog()
        {
            contract.label = "Output Log";
            contract.description = "Output a log to the console.";

            contract.AddText("Output ");
            contract.AddRequirement<string>("Log Message");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var message = await Extract<string>(args, 0, triggerContext);
            // The prefix marks each line with the action name, so an argument of hello prints as
            // [ActionOutputLog] hello.
            Debug.Log("[ActionOutputLog] " + message);
        }

        public override string GetTypeName()
        {
            return "OutputLog";
        }
    }
}
