using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Archmage.DataStructure
{
    /// <summary>
    /// A piece of code block. Its primary job is to know what type of value functions, value functions alias, or value functions argument
    /// type, and value functions overload to call.
    ///
    /// This needs to mirror what the UX will handle. Each VECA set has two buttons. One to swap what code block type
    /// (use veca), and one to swap types within the code block type. The text description of this for veca users needs to be
    /// understandable.
    ///
    /// Example: An Evaluate that returns a string variable value on self.
    /// </summary>
    [Serializable]
    public class Evaluate {
        
        /// <summary>
        /// A reference to what value functions, value functions alias, or value functions arg/overload combo this Evaluate is meant to call.
        /// Should not be serialized, instead recreated via chosenValueFunctionText and args.
        /// Arguments are assumed to be set before any option is set to this, and overloads set as appropriate up the chain via
        /// setting to this.
        /// </summary>
        public VECA chosenFunction;
        
        public string chosenFunctionAsText;
        public string chosenFunctionAliasAsText;

        /// <summary>
        /// The arguments for the chosen VECA function.
        /// </summary>
        [SerializeField] public List<Evaluate> args = new();

        public Evaluate(Trigger trigger) {
            
        }

        public Evaluate(JObject jObject, Trigger trigger) {
        }

        [Obsolete]
        public virtual Evaluate Copy() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Should be overridden by all children. Should return the type of value that this evaluate is expected to give.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual async Task<Type> GetRefType(Context context) {
            throw DLogger.DLog(new System.NotImplementedException("Can not get real type for this Evaluate type."));
        }

        /// <summary>
        /// Subclasses write their own keys through SerializeInternal; "args" is added only when
        /// non-empty, matching ParseArgs which treats a missing "args" key as no arguments.
        /// </summary>
        public JObject Serialize() {
            var root = new JObject();
            SerializeInternal(root);
            
            if (args.Count > 0) {
                var serializedArgs = new List<JObject>();
                foreach (var evaluate in args)
                {
                    serializedArgs.Add(evaluate.Serialize());
                }
                
                root.Add("args", JToken.FromObject(serializedArgs));    
            }
            
            return root;
        }

        public virtual void SerializeInternal(JObject jObject) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Parses the arguments to this Evaluate function.
        /// </summary>
        /// <param name="jsonObjectEvaluate"></param>
        /// <param name="triggerParent"></param>
        protected void ParseArgs(JObject jsonObjectEvaluate, Trigger triggerParent) {
            // Absent "args" leaves the list untouched, so the args list stays empty.
            if (!jsonObjectEvaluate.ContainsKey("args")) {
                return;
            }
            
            // Each entry must be a JSON object; nested args are parsed recursively through
            // ParseEval.
            var argsList = jsonObjectEvaluate["args"].ToObject<List<JObject>>();
            
            // Dependent on which function is being called we can assume the parameters. Not 100% accurate, as
            // overloads function differently, but should be mostly correct.

            var genericContract = chosenFunction?.GetGenericContract();
            var argumentCount = 0;
            Type expectedArgument = null;
            foreach (var jsonArgEvaluate in argsList) {
                argumentCount++;

                var arg = EvaluateParser.ParseEval(jsonArgEvaluate, triggerParent, expectedArgument);

                // Arguments are appended in JSON order, so position in the JSON equals argument
                // index.
                if (arg != null) {
                    this.args.Add(arg);
                }
            }
        }

        /// <summary>
        /// The name is preferred over the alias; neither being set yields the ERROR label.
        /// </summary>
        public override string ToString()
        {
            if (chosenFunctionAsText != null)
                return $"{chosenFunctionAsText} ({args?.Count ?? 0} Arguments)";
            
            if (chosenFunctionAliasAsText != null)
                return $"{chosenFunctionAliasAsText} (Alias) ({args?.Count ?? 0} Arguments)";

            return $"ERROR ({args?.Count ?? 0} Arguments)";
        }
    }

    public static class EvaluateExtensions
    {
        /// <summary>
        /// Gets a copied list of the evaluates passed into this evaluate, waiting for them to be copied.
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.List<Evaluate> GetArgsCopy(this Evaluate evaluate) {
            var argsListCopy = new System.Collections.Generic.List<Evaluate>();

            if (evaluate.args == null) {
                return argsListCopy;
            }
            
            for (int i = 0; i < evaluate.args.Count; i++) {
                var arg = evaluate.args[i];
                arg = arg.Copy();
                
                
                argsListCopy.Add(arg);
            }

            return argsListCopy;
        }

        /// <summary>
        /// Requires args to have at least as many items as evaluate.args, or it throws
        /// ArgumentOutOfRangeException; it always returns true.
        /// </summary>
        public static bool TryCopyArgsOver(this Evaluate evaluate, System.Collections.Generic.List<Evaluate> args) {
            for (int i = 0; i < evaluate.args.Count; i++) {
                evaluate.args[i] = args[i];
            }
            
            return true;
        }
    }
}
