/*
 * Converts text to an int; parsing and failure handling are left to utility.ParseIntSafely, called
 * with true.
 */
using Defiance;

namespace Archmage.TypeConversion
{
    public class StringToInt : TypeConverter
    {
        public StringToInt()
        {
            typeIn = typeof(string);
            typeOut = typeof(int);
        }

        public override object Convert(object input)
        {
            return utility.ParseIntSafely((string)input, true);
        }
    }
}
