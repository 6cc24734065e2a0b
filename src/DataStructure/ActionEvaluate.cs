/*
 * Binds a serialized action step to a registered ActionBase and runs it. The JSON constructor
 * reads the "action" or "actionAlias" name, resolves it through ActionManager, then parses the
 * arguments. Execute and GetRefType repeat the lookup whenever no reference is held.
 * SerializeInternal writes the name back under the key it came from.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    public class ActionEvaluate : Evaluate
    {
        /// <summary>
        /// The resolved action or alias, also copied into chosenFunction; it stays null until a
        /// lookup succeeds.
        /// </summary>
        private ActionBase funcRef;

        public ActionEvaluate(Trigger trigger) : base(trigger)
        {
        }

        public ActionEvaluate(JObject jObject, Trigger trigger) : base(jObject, trigger)
        {
            chosenFunctionAsText = (string)jObject["action"];
            chosenFunctionAliasAsText = (string)jObject["actionAlias"];
            ConnectToAction();
            ParseArgs(jObject, trigger);
        }

        private void ConnectToAction()
        {
            // A plain action name wins over an alias when both are set. An unknown name leaves
            // funcRef null rather than throwing, and Execute reports it later.
            if (chosenFunctionAsText != null)
            {
                funcRef = ActionManager.GetAction(chosenFunctionAsText);
            }
            else if (chosenFunctionAliasAsText != null)
            {
                funcRef = ActionManager.GetActionAlias(chosenFunctionAliasAsText);
            }
            else
            {
                throw new Exception("No Action or Action Alias set for this ActionEvaluate.").DLog();
            }

            chosenFunction = funcRef;
        }

        public async Task Execute(Context context)
        {
            // The stopwatch exists only while profiling is on, and the timing line is logged only
            // after the action completes without throwing.
            var stopwatch = Settings.IsPerformanceProfilingEnabled ? new Stopwatch() : null;
            stopwatch?.Start();

            // Retries the lookup, so an action registered after this step was loaded can still
            // bind here.
            if (funcRef == null)
            {
                ConnectToAction();
            }

            if (funcRef == null)
            {
                if (chosenFunctionAsText != null)
                {
                    throw new Exception($"No Action by name \"{chosenFunctionAsText}\" found.").DLog();
                }

                if (chosenFunctionAliasAsText != null)
                {
                    throw new Exception($"No Action Alias by name \"{chosenFunctionAliasAsText}\" found.").DLog();
                }
            }

            await funcRef.Execute(args, context).DLogMultithreadedExceptions();
            stopwatch?.Stop();
            if (stopwatch != null)
            {
                $"VECA2: Action {funcRef.GetTypeName()} ({stopwatch.ElapsedMilliseconds}ms)".Log();
            }
        }

        public override async Task<Type> GetRefType(Context context)
        {
            if (funcRef == null)
            {
                ConnectToAction();
            }

            return await funcRef.GetRealType(args, context);
        }

        public override void SerializeInternal(JObject jObject)
        {
            // An alias is written under "actionAlias", where the constructor reads it back.
            jObject.Add(funcRef is ActionAlias ? "actionAlias" : "action", funcRef.GetTypeName());
        }
    }
}
