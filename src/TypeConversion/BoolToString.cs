/*
 * Converts a bool to lowercase "true" or "false", not the "True" or "False" of bool.ToString().
 */
namespace Archmage.TypeConversion
{
    public class BoolToString : TypeConverter
    {
        public BoolToString()
        {
            typeIn = typeof(bool);
            typeOut = typeof(string);
        }

        public override object Convert(object input)
        {
            return (bool)input ? "true" : "false";
        }
    }
}
