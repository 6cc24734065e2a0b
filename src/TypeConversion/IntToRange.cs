/*
 * Wraps an int as a Range with both bounds set to it, so 4 gives Range(4, 4).
 */
using Archmage.DataStructure;

namespace Archmage.TypeConversion
{
    public class IntToRange : TypeConverter
    {
        public IntToRange()
        {
            typeIn = typeof(int);
            typeOut = typeof(Range);
        }

        public override object Convert(object input)
        {
            int val = (int)input;
            return new Range(val, val);
        }
    }
}
