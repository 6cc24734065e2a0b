/*
 * Converts text to a ulong; parsing and failure handling are left to utility.ParseULongSafely.
 */
using Defiance;

namespace Archmage.TypeConversion
{
    public class StringToUlong : TypeConverter
    {
        public StringToUlong()
        {
            typeIn = typeof(string);
            typeOut = typeof(ulong);
        }

        public override object Convert(object input)
        {
            return utility.ParseULongSafely((string)input);
        }
    }
}
