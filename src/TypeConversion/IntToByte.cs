/*
 * Casts an int to byte; unchecked, only the low 8 bits remain, so 300 gives 44.
 */
using System;

namespace Archmage.TypeConversion
{
    public class IntToByte : TypeConverter
    {
        public IntToByte()
        {
            typeIn = typeof(int);
            typeOut = typeof(byte);
        }

        public override object Convert(object input)
        {
            return (byte)((int)input);
        }
    }
}
