/*
 * Parses a BuffType by exact, case-sensitive member name or numeric text, and returns
 * BuffType.None when parsing fails.
 */
namespace Archmage.TypeConversion
{
    public class StringToBuffType : TypeConverter
    {
        public StringToBuffType()
        {
            typeIn = typeof(string);
            typeOut = typeof(BuffType);
        }

        public override object Convert(object input)
        {
            bool success = System.Enum.TryParse((string)input, out BuffType parsedValue);

            if (success)
                return parsedValue;

            return BuffType.None;
        }
    }
}
