/*
 * Turns any enum value into its member name; because typeIn is Enum, TypesMatch accepts every enum
 * type.
 */
using System;

namespace Archmage.TypeConversion
{
    public class EnumToString : TypeConverter
    {
        public EnumToString()
        {
            typeIn = typeof(Enum);
            typeOut = typeof(string);
        }

        public override object Convert(object input)
        {
            return ((Enum)input).ToString();
        }
    }
}
