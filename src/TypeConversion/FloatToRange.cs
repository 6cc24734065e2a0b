/*
 * Wraps a float as a Range whose two bounds both get that value, so 3.5 gives Range(3.5, 3.5).
 */
using Archmage.DataStructure;

namespace Archmage.TypeConversion
{
    public class FloatToRange : TypeConverter
    {
        public FloatToRange()
        {
            typeIn = typeof(float);
            typeOut = typeof(Range);
        }

        public override object Convert(object input)
        {
            float value = (float)input;
            return new Range(value, value);
        }
    }
}
