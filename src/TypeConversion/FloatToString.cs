/*
 * Converts a float with its default ToString, which follows the current culture, so 1.5 may print
 * as "1,5".
 */
namespace Archmage.TypeConversion
{
    public class FloatToString : TypeConverter
    {
        public FloatToString()
        {
            typeIn = typeof(float);
            typeOut = typeof(string);
        }

        public override object Convert(object input)
        {
            return ((float)input).ToString();
        }
    }
}
