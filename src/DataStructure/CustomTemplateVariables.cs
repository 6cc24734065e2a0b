using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    /// <summary>
    /// EvaluateValues to pull data from the template.
    /// </summary>
    public class CustomTemplateVariables
    {
        private Dictionary<string, EvaluateValue> evaluateValuesByName;
        
        /// <summary>
        /// Each entry must parse to an EvaluateValue; entries that parse to actions or events are
        /// logged and dropped rather than stored. A duplicate name in the JObject cannot occur, but
        /// a later SetDefaultValue with an existing name throws.
        /// </summary>
        internal CustomTemplateVariables(JObject jObject) {
            evaluateValuesByName = new Dictionary<string, EvaluateValue>();
            foreach (var (name, jToken) in jObject) {
                // A null token gives a null JObject, which ParseEval then dereferences, so every
                // entry must hold an object.
                var jsonObjectEvaluate = jToken?.ToObject<JObject>();
                var evaluateValue = EvaluateParser.ParseEval(jsonObjectEvaluate) as EvaluateValue;
                if (evaluateValue != null) {
                    evaluateValuesByName.Add(name, evaluateValue);   
                }
                else {
                    $"No Evaluate Value contained for \"{name}\": {jsonObjectEvaluate}".Error();
                }
            }
        }

        /// <summary>
        /// Gets the value of the EvaluationValue by the name it is held by on the template.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        internal async Task<T> Get<T>(Context context, string name) {
            // A missing name throws, unlike GetOrDefault. The value is computed synchronously
            // through EvaluateValue.Get, which blocks on the extraction task.
            evaluateValuesByName.TryGetValue(name, out var result);
            if (result == null) {
                throw new System.NotImplementedException($"No key of Template Variables \"{name}\" found on template. Context: {context}");
            }
            else {
                return result.Get<T>(context);
            }
        }
        
        /// <summary>
        /// Gets the value of the EvaluationValue by the name it is held by on the template, if it exists.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        internal async Task<T> GetOrDefault<T>(Context context, string name, T defaultValue) {
            // The default is returned only when the name is absent; a present entry that evaluates
            // to null still returns that null.
            evaluateValuesByName.TryGetValue(name, out var result);
            if (result == null) {
                return defaultValue;
            }
            else {
                return result.Get<T>(context);
            }
        }

        internal async Task<bool> Has(string name) {
            return evaluateValuesByName.ContainsKey(name);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; check Has first or use
        /// GetEvaluateValueOrDefault.
        /// </summary>
        internal async Task<EvaluateValue> GetEvaluateValue(string name) {
            return evaluateValuesByName[name];
        }
        
        /// <summary>
        /// When the name is absent, the default is wrapped in a fresh static value; it is not
        /// stored, so each call makes a new one.
        /// </summary>
        internal async Task<EvaluateValue> GetEvaluateValueOrDefault(string name, object defaultValue) {
            if (await Has(name)) {
                return evaluateValuesByName[name];
            }
            else {
                return new EvaluateStaticValue(defaultValue);
            }
        }

        /// <summary>
        /// Sets a default value.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        internal void SetDefaultValue<T>(string name, T value) {
            // Dictionary.Add throws if the name was already parsed from the template, so a default
            // is only valid for names the template lacks.
            evaluateValuesByName.Add(name, new EvaluateStaticValue(value));
        }

    }
}
