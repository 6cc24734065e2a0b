/*
 * Gives JSON-backed templates blocking access to their named variables, plus helpers that parse
 * evaluates out of JSON. Every lookup wraps a context in a child context that holds this template
 * under ValueFunctionMyTemplate, so evaluates inside a variable can reach the template that owns
 * them. It then asks templateVariables for the value and blocks on the task. A subclass must fill
 * templateVariables and templateContext before any getter or validator runs;
 * TemplateWithEvaluatesAndTriggers does both in its constructor and then calls ApplyDefaults.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.GameSaveSystems;
using Defiance;
using Newtonsoft.Json.Linq;
using Debug = Defiance.DLogger;

namespace Archmage.DataStructure
{
    [Serializable]
    public abstract class TemplateWithEvaluates
    {
        /// <summary>
        /// Null until a subclass assigns it, as from ParseTemplateVariables; every getter, Has
        /// check and validator dereferences it.
        /// </summary>
        [NonSerialized]
        public CustomTemplateVariables templateVariables;
        /// <summary>
        /// Root context for template-level lookups; GetTemplateValue and GetTemplateValueOrDefault
        /// evaluate against it instead of a caller's context.
        /// </summary>
        [NonSerialized]
        protected Context templateContext;

        protected abstract void Validate();

        /// <summary>
        /// Blocks on the async lookup, so a failure inside evaluation surfaces from Task.Result as
        /// an AggregateException rather than the original exception.
        /// </summary>
        public T GetTemplateValue<T>(string name)
        {
            return Get<T>(name, templateContext).Result;
        }
        
        public T GetTemplateValueOrDefault<T>(string name, T defaultValue)
        {
            return GetOrDefault(templateContext, name, defaultValue).Result;
        }
        

        /// <summary>
        /// Same lookup as GetTemplateValue, but evaluated under the caller-supplied context instead
        /// of templateContext.
        /// </summary>
        public T GetInstanceValue<T>(string name, Context context)
        {
            return Get<T>(name, context).Result;
        }
        
        public T GetInstanceValueOrDefault<T>(string name, T defaultValue, Context context)
        {
            return GetOrDefault(context, name, defaultValue).Result;
        }

        /// <summary>
        /// A fresh child context is built on each call, so setting ValueFunctionMyTemplate never
        /// touches the caller's context; the variable is then resolved inside that child.
        /// </summary>
        private async Task<T> Get<T>(string name, Context context)
        {
            Context templateContext = new Context(context, "TemplateContext");
            await templateContext.Set<ValueFunctionMyTemplate>(this);
            return await templateVariables.Get<T>(templateContext, name);
        }
        
        private async Task<T> GetOrDefault<T>(Context context, string name, T defaultValue)
        {
            Context templateContext = context.CreateChildContext("TemplateContext");
            await templateContext.Set<ValueFunctionMyTemplate>(this);
            return await templateVariables.GetOrDefault(templateContext, name, defaultValue);
        }

        public bool HasValue(string name)
        {
            return templateVariables.Has(name).Result;
        }

        public EvaluateValue GetEvaluateValue(string name)
        {
            return templateVariables.GetEvaluateValue(name).Result;
        }
        
        public EvaluateValue GetEvaluateValueOrDefault(string name, object defaultValue)
        {
            return templateVariables.GetEvaluateValueOrDefault(name, defaultValue).Result;
        }

        /// <summary>
        /// Returns null when the parsed evaluate is not a T, because of the as cast.
        /// </summary>
        private T ParseEvaluateInternal<T>(JObject jObject) where T : Evaluate
        {
            return EvaluateParser.ParseEval(jObject) as T;
        }
        
        protected T ParseEvaluate<T>(string fieldName, JObject jObject) where T : Evaluate
        {
            // SelectToken takes a JSON path, and a missing field yields null rather than throwing.
            var target = jObject.SelectToken(fieldName)?.ToObject<JObject>();

            return target == null ? null : ParseEvaluateInternal<T>(target);
        }
        
        protected List<T> ParseEvaluateList<T>(string fieldName, JObject jObject) where T : Evaluate
        {
            var rList = new List<T>();
            
            // A missing field gives an empty list, and an entry that parses to something other
            // than T is still added, as null.
            var array = jObject.SelectToken(fieldName)?.ToObject<List<JObject>>() ?? new List<JObject>();
            foreach (var query in array)
            {
                var result = ParseEvaluateInternal<T>(query);
                rList.Add(result);
            }
            
            return rList;
        }
        
        protected List<JObject> ParseList(string fieldName, JObject jObject)
        {
            return jObject.SelectToken(fieldName)?.ToObject<List<JObject>>() ?? new List<JObject>();
        }
     
        protected List<Trigger> ParseTriggers(JObject jObject)
        {
            return TriggerManager.LoadTriggersJObject(jObject);
        }

        protected CustomTemplateVariables ParseTemplateVariables(JObject jObject)
        {
            if (jObject == null)
                return null;
            
            return new CustomTemplateVariables(jObject);
        }

        public Context GetTemplateContext()
        {
            return templateContext;
        }

        /// <summary>
        /// Hook for ApplyDefault calls; TemplateWithEvaluatesAndTriggers invokes it once
        /// templateContext is ready.
        /// </summary>
        protected virtual void ApplyDefaults()
        {
            
        }

        protected void ValidateVariableExists(string name)
        {
            if (!templateVariables.Has(name).Result)
                throw new KeyNotFoundException("Required template key \"" + name + "\" not found.");
        }

        protected void ValidateIfVariableExistsValueIs<ValueType>(string name, List<ValueType> validValues)
        {
            // An absent variable passes; a present one must equal a member of validValues under
            // default equality.
            if (!templateVariables.Has(name).Result) return;
                
            var value = GetTemplateValue<ValueType>(name);
            if (!validValues.Contains(value))
                throw new NotSupportedException("Unsupported value found for template key \"" + name + "\". Must be one of the following: " +
                                                validValues.ToStringList());
        }

        protected void ValidateIfVariableExistsMustAlsoHaveVariable(string name, string otherName)
        {
            if (templateVariables.Has(name).Result)
            {
                if (!templateVariables.Has(otherName).Result)
                {
                    throw Debug.DLog(new NotImplementedException("If \"" + name + "\" is found on template, the template must also have the \"" + otherName + "\" field."));
                }
            }
        }

        /// <summary>
        /// Only fills a gap, so a value already present from the template file wins over the
        /// default.
        /// </summary>
        protected void ApplyDefault<T>(string name, T value)
        {
            if (templateVariables.Has(name).Result)
                return;
            
            templateVariables.SetDefaultValue(name, value);
        }
    }
}
