/*
 * Converts text to a float; all parsing and failure handling is left to utility.ParseFloatSafely.
 */
using System;
using Defiance;

namespace Archmage.TypeConversion
{
    public class StringToFloat : TypeConverter
    {
        public StringToFloat()
        {
            typeIn = typeof(string);
            typeOut = typeof(float);
        }

        public override object Convert(object input)
        {
            return utility.ParseFloatSafely((string)input);
        }
    }
}
