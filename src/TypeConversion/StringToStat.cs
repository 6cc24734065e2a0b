/*
 * Parses a Stat by exact, case-sensitive member name or numeric text, and returns Stat.None when
 * parsing fails or the input is null.
 */
using System;

namespace Archmage.TypeConversion
{
    public class StringToStat : TypeConverter
    {
        public StringToStat()
        {
            typeIn = typeof(string);
            typeOut = typeof(Stat);
        }

        public override object Convert(object input)
        {
            bool success = Enum.TryParse((string)input, out Stat parsedValue);

            if (success)
                return parsedValue;

            return Stat.None;
        }
    }
}
