/*
 * Maps a case-insensitive action name such as "Hunt" or "mine" to an AcquireAction value.
 */
using Archmage.DataStructure;

namespace Archmage.TypeConversion
{
    public class StringToAcquireAction : TypeConverter
    {
        public StringToAcquireAction()
        {
            typeIn = typeof(string);
            typeOut = typeof(AcquireAction);
        }

        public override object Convert(object input)
        {
            string str = (string)input;
            // Lowercased so "FISH", "Fish" and "fish" all reach the same case.
            str = str.ToLower();

            switch (str)
            {
                case "hunt":
                    return AcquireAction.Hunt;
                case "forage":
                    return AcquireAction.Forage;
                case "herd":
                    return AcquireAction.Herd;
                case "fish":
                    return AcquireAction.Fish;
                case "cut":
                    return AcquireAction.Cut;
                case "mine":
                    return AcquireAction.Mine;
            }

            // Unknown text, including an empty string, yields AcquireAction.None instead of
            // throwing, unlike the damage type and target type converters.
            return AcquireAction.None;
        }
    }
}
