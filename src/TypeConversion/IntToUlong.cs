/*
 * Casts an int to ulong; unchecked, negatives wrap, so -1 gives 18446744073709551615.
 */
using System;

namespace Archmage.TypeConversion
{
    public class IntToUlong : TypeConverter
    {
        public IntToUlong()
        {
            typeIn = typeof(int);
            typeOut = typeof(ulong);
        }

        public override object Convert(object input)
        {
            return (ulong)((int)input);
        }
    }
}
