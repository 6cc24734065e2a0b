/*
 * Converts an int to its decimal text with int.ToString(), so -42 gives "-42".
 */
using System;

namespace Archmage.TypeConversion
{
    public class IntToString : TypeConverter
    {
        public IntToString()
        {
            typeIn = typeof(int);
            typeOut = typeof(string);
        }

        public override object Convert(object input)
        {
            return ((int)input).ToString();
        }
    }
}
