/*
 * Base for types that read their arguments from a list of Evaluate entries. The instance Extract
 * and ExtractEvaluate pick an argument by index. When the index is past the list, they return the
 * caller's default if GetSupportsDefault allows it and otherwise throw a logged exception. The
 * static Extract evaluates an argument against a Context and converts the result to the requested
 * type through TypeConverterManager.
 */
using Defiance;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public abstract class VECA
    {
        public abstract string GetTypeName();

        public abstract bool GetSupportsDefault(int index);

        public abstract Contract GetGenericContract();

        public async Task<T> Extract<T>(List<Evaluate> vars, int index, Context context, T defaultValue = default)
        {
            // Example: with two vars, index 2 is past the end, and GetSupportsDefault(2) decides
            // between returning defaultValue and throwing.
            if (index >= vars.Count)
            {
                if (GetSupportsDefault(index))
                {
                    return defaultValue;
                }
                throw DLogger.DLog(new Exception(string.Format("Index {0} exceeds vars length of {1} (Error calling: {2})", index, vars.Count, GetTypeName())));
            }
            return await Extract<T>(vars[index], context).DLogMultithreadedExceptions();
        }

        public async Task<T> ExtractEvaluate<T>(List<Evaluate> vars, int index, Context context, T defaultValue = null) where T : Evaluate
        {
            if (index >= vars.Count)
            {
                if (GetSupportsDefault(index))
                {
                    return defaultValue;
                }
                throw DLogger.DLog(new Exception(string.Format("Index {0} exceeds vars length of {1} (Error calling: {2})", index, vars.Count, GetTypeName())));
            }
            // Returns the entry itself without evaluating it, and null when it is not a T.
            return vars[index] as T;
        }

        public static async Task<T> Extract<T>(Evaluate evaluate, Context context)
        {
            EvaluateStaticValue staticValue = evaluate as EvaluateStaticValue;
            if (staticValue != null && staticValue.cachedValueType is T)
            {
                return (T)staticValue.cachedValue;
            }

            EvaluateValue evaluateValue = evaluate as EvaluateValue;
            if (evaluateValue != null)
            {
                // Evaluates first, then converts; on success the converted value and the target
                // type are recorded on the evaluate.
                object value = await evaluateValue.GetEvaluatedValue(context);
                T converted;
                if (Archmage.TypeConversion.TypeConverterManager.TryConvertTo<T>(value, out converted))
                {
                    evaluateValue.cachedValueType = typeof(T);
                    evaluateValue.cachedValue = converted;
                    return converted;
                }
                // A Task<T> result means a Get call was not awaited, so this case throws instead
                // of only logging.
                if (value is Task<T>)
                {
                    throw DLogger.DLog(new Exception("It appears you forgot to await a Get<Type> call for a variable inside of a VECA, because we got a Task returning the expected value instead of the value returned by a Task. Error: Can not convert EvaluateValue from type \"" + value.GetType().FullName + "\" to \"" + typeof(T).FullName + "\""));
                }
                // Other conversion failures, including a null value, are logged at high severity
                // and return default(T) rather than throwing.
                DLogger.Error("Can not convert EvaluateValue from type \"" + (value == null ? "null" : value.GetType().FullName) + "\" to \"" + typeof(T).FullName + "\"", ErrorSeverity.High, new ProcessTag[] { ProcessTag.DataStructure });
                return default(T);
            }

            // Reached when the evaluate is not an EvaluateValue and was not returned earlier.
            throw DLogger.DLog(new NotSupportedException("Does not support type \"" + typeof(T).FullName + "\""));
        }
    }
}
