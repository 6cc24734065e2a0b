/*
 * Converts int to float exactly up to 16,777,216; larger values round, so 16,777,217 gives
 * 16,777,216.
 */
namespace Archmage.TypeConversion
{
    public class IntToFloat : TypeConverter
    {
        public IntToFloat()
        {
            typeIn = typeof(int);
            typeOut = typeof(float);
        }

        public override object Convert(object input)
        {
            int val = (int)input;
            return (float)val;
        }
    }
}
