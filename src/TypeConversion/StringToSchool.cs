/*
 * Maps a case-insensitive name to a School value, so "Storm" gives School.Storm.
 */
namespace Archmage.TypeConversion
{
    public class StringToSchool : TypeConverter
    {
        public StringToSchool()
        {
            typeIn = typeof(string);
            typeOut = typeof(School);
        }

        public override object Convert(object input)
        {
            string str = (string)input;
            // Needs a non-null string, as ToLower runs on it directly.
            str = str.ToLower();
           
            switch (str)
            {
                case ("arcane"):
                    return School.Arcane;
                case ("fire"):
                    return School.Fire;
                case ("earth"):
                    return School.Earth;
                case ("ice"):
                    return School.Ice;
                case "storm":
                    return School.Storm;
                case "none":
                    return School.None;
            }

            // Unknown or empty text also gives School.None, so it can't be told apart from an
            // explicit "none".
            return School.None;
        }
    }
}
