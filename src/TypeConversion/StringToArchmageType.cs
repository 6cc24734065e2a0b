using System;

namespace Archmage.TypeConversion
{
    /// <summary>
    /// Matching ignores case; unknown or empty text gives ArchmageType.Null instead of throwing.
    /// </summary>
    public class StringToArchmageType : TypeConverter
    {
        public StringToArchmageType()
        {
            typeIn = typeof(string);
            typeOut = typeof(ArchmageType);
        }

        public override object Convert(object input)
        {
            return Enum.TryParse((string)input, true, out ArchmageType type) ? type : ArchmageType.Null;
        }
    }
}
