/*
 * Parses an ArchmageType member name with Enum.Parse, which is case-sensitive and throws
 * ArgumentException on an unknown name. A numeric string also parses, so "3" gives DrinkSmallBeer.
 */
using System;
using Archmage.TypeConversion;

namespace Archmage.GameEvaluates
{
    public class StringToArchmageType : TypeConverter
    {
        public StringToArchmageType()
        {
            typeIn = typeof(string);
            typeOut = typeof(ArchmageType);
        }

        public override object Convert(object input)
        {
            return (ArchmageType)Enum.Parse(typeof(ArchmageType), (string)input);
        }
    }
}
