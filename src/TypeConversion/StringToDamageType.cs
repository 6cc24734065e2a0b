/*
 * Maps a case-insensitive name to one of seven DamageType values, so "Fire" or "FIRE" gives
 * DamageType.Fire.
 */
using Archmage.DataStructure;

namespace Archmage.TypeConversion
{
    public class StringToDamageType : TypeConverter
    {
        public StringToDamageType()
        {
            typeIn = typeof(string);
            typeOut = typeof(DamageType);
        }

        public override object Convert(object input)
        {
            // Input must be a non-null string, because ToLower is called on it.
            string str = (string)input;
            str = str.ToLower();

            switch (str)
            {
                case "arcane":
                    return DamageType.Arcane;
                case "fire":
                    return DamageType.Fire;
                case "ice":
                    return DamageType.Ice;
                case "earth":
                    return DamageType.Earth;
                case "storm":
                    return DamageType.Storm;
                case "physical":
                    return DamageType.Physical;
                case "celestial":
                    return DamageType.Celestial;
            }

            // Any other text, empty included, throws NotImplementedException with the lowercased
            // input, so callers get no fallback value.
            throw new System.NotImplementedException("No DamageType found for " + str);
        }
    }
}
