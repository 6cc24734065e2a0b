/*
 * Maps a case-insensitive slot name such as "Ring" or "HEAD" to a Slot value.
 */
namespace Archmage.TypeConversion
{
    public class StringToSlot : TypeConverter
    {
        public StringToSlot()
        {
            typeIn = typeof(string);
            typeOut = typeof(Slot);
        }

        public override object Convert(object input)
        {
            string str = (string)input;
            // Lowercasing lets "Weapon" and "weapon" reach the same case.
            str = str.ToLower();

            switch (str)
            {
                case ("neck"):
                    return Slot.Neck;
                case ("body"):
                    return Slot.Body;
                case ("ring"):
                    return Slot.Ring;
                case ("feet"):
                    return Slot.Feet;
                case ("head"):
                    return Slot.Head;
                case ("weapon"):
                    return Slot.Weapon;
            }

            // Unknown or empty text falls back to Slot.Body, so a misspelled slot name silently
            // becomes Body.
            return Slot.Body;
        }
    }
}
