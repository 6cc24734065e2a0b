/*
 * Maps a case-insensitive name to one of five Material values, so "Plate" gives Material.Plate.
 */
using Archmage.DataStructure;
using System;

namespace Archmage.TypeConversion
{
    public class StringToMaterial : TypeConverter
    {
        public StringToMaterial()
        {
            typeIn = typeof(string);
            typeOut = typeof(Material);
        }

        public override object Convert(object input)
        {
            string str = (string)input;
            
            // Only the switch value is lowercased; str keeps the caller's casing for the error
            // text.
            switch (str.ToLower())
            {
                case "other":
                    return Material.Other;
                case "cloth":
                    return Material.Cloth;
                case "leather":
                    return Material.Leather;
                case "plate":
                    return Material.Plate;
                case "chainmail":
                    return Material.Chainmail;
            }

            // Any other text, empty included, throws ArgumentOutOfRangeException carrying the
            // original input.
            throw new ArgumentOutOfRangeException("Unknown Material type " + str);
        }
    }
}
