using System;
using System.Collections.Generic;
using System.Text;

namespace Archmage.TypeConversion
{
    /// <summary>
    /// Holds the converters, which are tried in the order they were registered.
    /// </summary>
    public static class TypeConverterManager
    {
        private static List<TypeConverter> converters = new List<TypeConverter>();

        /// <summary>
        /// Clears first, so calling it again does not add duplicate converters.
        /// </summary>
        public static void Initialize()
        {
            converters.Clear();

            // Order matters: the first converter whose types match wins, so place specific
            // converters before general ones.
            Register<IntToFloat>();
            Register<IntToUlong>();
            Register<IntToByte>();
            Register<IntToSByte>();
            Register<IntToString>();
            Register<IntToRange>();

            Register<FloatToString>();
            Register<FloatToInt>();
            Register<FloatToRange>();

            Register<BoolToString>();

            Register<StringToBool>();
            Register<StringToFloat>();
            Register<StringToInt>();
            Register<StringToUlong>();
            Register<StringToType>();
            Register<StringToDamageType>();
            Register<StringToSchool>();
            Register<StringToStat>();
            Register<StringToStringList>();
            Register<StringToIList>();
            Register<StringToAcquireAction>();
            Register<StringToBuffType>();
            Register<StringToMaterial>();
            Register<StringToSlot>();
            Register<StringToArchmageType>();

            // Placed after the string converters, so any enum input still reaches EnumToString.
            Register<EnumToString>();

            Register<RangeToString>();

            Register<TemplateWithEvaluatesToTemplateVariables>();
        }

        public static void Register<T>() where T : TypeConverter, new()
        {
            // Adds without checking for duplicates; an earlier converter shadows a later one with
            // the same types.
            converters.Add(new T());
        }

        /// <summary>
        /// Finds a TypeConverter that converts the input instance into the specified out type.
        /// If Instance is null, response will also be null
        /// If Instance is already TOutType, response will be returned with an upcasted value
        /// If the converter completes, response will be the new instance. If this type is not found, an exception will be thrown
        /// Returns false if the types cannot be converted.
        /// </summary>
        public static bool TryConvertTo<TOut>(object instance, out TOut response)
        {
            // A null input counts as a success with default, so callers cannot tell it apart from
            // a converted value.
            if (instance == null)
            {
                response = default;
                return true;
            }

            // An instance already of TOut is returned as is, without any converter.
            if (instance is TOut t)
            {
                response = t;
                return true;
            }

            Type typeIn = instance.GetType();
            Type typeOut = typeof(TOut);

            foreach (TypeConverter converter in converters)
            {
                if (converter.TypesMatch(typeIn, typeOut))
                {
                    // Converter exceptions, such as unknown enum text, pass straight to the caller
                    // rather than returning false.
                    response = (TOut)converter.Convert(instance);
                    return true;
                }
            }

            response = default;
            return false;
        }

        public static void Dispose()
        {
            converters.Clear();
        }
    }
}
