/*
 * Converts float to int by cast, truncating toward zero: 2.9 gives 2, -2.9 gives -2.
 */
namespace Archmage.TypeConversion
{
    public class FloatToInt : TypeConverter
    {
        public FloatToInt()
        {
            typeIn = typeof(float);
            typeOut = typeof(int);
        }

        public override object Convert(object input)
        {
            return (int)(float)input;
        }
    }

}
