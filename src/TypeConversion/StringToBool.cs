/*
 * Returns true only for "true" in any letter case; "1", "yes", any other text and null all give
 * false.
 */
using System;

namespace Archmage.TypeConversion
{
    public class StringToBool : TypeConverter
    {
        public StringToBool()
        {
            typeIn = typeof(string);
            typeOut = typeof(bool);
        }

        public override object Convert(object input)
        {
            return String.Equals((string)input, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
