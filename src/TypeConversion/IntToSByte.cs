/*
 * Casts an int to sbyte; unchecked, the low 8 bits are read as signed, so 200 gives -56.
 */
namespace Archmage.TypeConversion
{
    public class IntToSByte : TypeConverter
    {
        public IntToSByte()
        {
            typeIn = typeof(int);
            typeOut = typeof(sbyte);
        }

        public override object Convert(object input)
        {
            return (sbyte)((int)input);
        }
    }
}
