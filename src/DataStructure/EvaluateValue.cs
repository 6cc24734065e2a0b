using System;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    public class EvaluateValue : Evaluate
    {
        /// <summary>
        /// If true, will always return the same value on GetEvaluatedValue. The value will be stored in the cachedValue.
        /// Designed mostly for static value, but could be used for value functions.
        /// </summary>
        public object cachedValue = null;
        
        /// <summary>
        /// The computed return type. Should never return "object", instead a more specific type if possible.
        /// </summary>
        public Type cachedValueType = null;
        
        public EvaluateValue(Trigger trigger) : base(trigger) {
            
        }

        public EvaluateValue(JObject jObject, Trigger trigger) : base(jObject, trigger) {
            
        }
        
        /// <summary>
        /// The base returns null; subclasses supply real values.
        /// </summary>
        public virtual async Task<object> GetEvaluatedValue(Context context) {
            return null;
        }
        
        /// <summary>
        /// Extracts the value as a strict type, though children of type may be given.
        /// </summary>
        /// <param name="context"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Get<T>(Context context) {
            return VECA.Extract<T>(this, context).DLogMultithreadedExceptions().Result;
        }
    }
}
