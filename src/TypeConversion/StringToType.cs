/*
 * Resolves a type name with Type.GetType, which returns null when no such type is found.
 */
using System;

namespace Archmage.TypeConversion
{
    public class StringToType : TypeConverter
    {
        public StringToType()
        {
            typeIn = typeof(string);
            typeOut = typeof(Type);
        }

        public override object Convert(object input)
        {
            return Type.GetType((string)input);
        }
    }
}
