/*
 * Combat colors. None is zero, so an unset field reads as None.
 */
namespace Archmage
{
    public enum CombatColor
    {
        None,
        Red,
        Yellow,
        Pink,
        Orange,
        Teal,
        Purple,
        Blue,
        Green,
        Grey
    }
}
