using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    /// <summary>
    /// <para>This evaluates to an expression built from args[]. args[] must return a value of the expected size and 
    /// type of the function.</para>
    /// 
    /// <para>A piece of code block. Its primary job is to know what type of value function value to call.</para>
    ///
    /// <para>This needs to mirror what the UX will handle. Each VECA set has two buttons. One to swap what code block type
    /// (use veca), and one to swap types within the code block type. The text description of this for veca users needs to be
    /// understandable.</para>
    ///
    /// <para>Example: A TRUE/FALSE statement containing two other values, base, operator, targetValue.</para>
    /// </summary>
    public class EvaluateValueFunction : EvaluateValue
    {
        [JsonIgnore] public ValueFunctionBase funcRef;
        
        public EvaluateValueFunction(Trigger trigger) : base(trigger) {
            
        }

        /// <summary>
        /// Creates an EvaluateValueFunction from JSON.
        /// </summary>
        public EvaluateValueFunction(JObject jObject, Trigger trigger) : base(jObject, trigger) {
            // The name takes precedence over the alias in ConnectToValueFunction when both are
            // given.
            this.chosenFunctionAsText = (string) jObject["valueFunction"];
            this.chosenFunctionAliasAsText = (string) jObject["valueFunctionAlias"];
            // The function is resolved before ParseArgs so that chosenFunction is set while
            // arguments are parsed.
            ConnectToValueFunction();
            this.ParseArgs(jObject, trigger);
        }
        
        public EvaluateValueFunction(string chosenFunction) : base(null) {
            this.chosenFunctionAsText = chosenFunction;
            ConnectToValueFunction();
        }
        
        public EvaluateValueFunction(string chosenFunction, List<Evaluate> args) : base(null) {
            this.chosenFunctionAsText = chosenFunction;
            ConnectToValueFunction();
            // The supplied list replaces args by reference, so later changes to the caller's list
            // are visible here.
            this.args = args;
        }

        /// <summary>
        /// An unknown name leaves funcRef null rather than throwing. Only having neither a name nor
        /// an alias throws.
        /// </summary>
        private void ConnectToValueFunction() {
            if (chosenFunctionAsText != null) {
                funcRef = ValueFunctionManager.GetValueFunction(chosenFunctionAsText);
            }
            else if (chosenFunctionAliasAsText != null) {
                funcRef = ValueFunctionManager.GetValueFunctionAlias(this.chosenFunctionAliasAsText);
            }
            else {
                throw DLogger.DLog(new System.Exception("No ValueFunction or ValueFunction Alias set for this EvaluateValueFunction."));
            }

            chosenFunction = funcRef;
        }

        public override async Task<object> GetEvaluatedValue(Context context) {
            Stopwatch stopwatch = null;
            if (Settings.IsPerformanceProfilingEnabled) {
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            
            // This retries resolution in case the function was registered after this block was
            // built.
            if (funcRef == null) {
                ConnectToValueFunction();
            }

            if (funcRef == null) {
                if (chosenFunctionAsText != null) {
                    throw DLogger.DLog(new System.Exception($"No ValueFunction by name \"{this.chosenFunctionAsText}\" found."));
                }
                else if (chosenFunctionAliasAsText != null) {
                    throw DLogger.DLog(new System.Exception($"No ValueFunction Alias by name \"{this.chosenFunctionAliasAsText}\" found."));
                }
            }
                
            // Arguments are passed unevaluated; the value function decides when, and whether, to
            // evaluate each one.
            var result = await funcRef.GetValue(args, context).DLogMultithreadedExceptions();
            
            if (Settings.IsPerformanceProfilingEnabled) {
                stopwatch.Stop();
                $"VECA5: ValueFunction {funcRef.GetTypeName()} ({stopwatch.ElapsedMilliseconds}ms)".Log();
            }
            
            return result;
        }
        
        public override async Task<Type> GetRefType(Context context) {
            if (funcRef == null) {
                ConnectToValueFunction();
            }

            return await funcRef.GetRealType(this.args, context);
        }
        
        /// <summary>
        /// An alias is written under "valueFunctionAlias", where the constructor reads it back.
        /// </summary>
        public override void SerializeInternal(JObject jObject) {
            jObject.Add(this.funcRef is ValueFunctionEvaluateValueAlias ? "valueFunctionAlias" : "valueFunction", this.funcRef.GetTypeName());
        }

    }
}
