/*
 * How a damage change is applied: added, multiplied, as a percent, or as an instant kill.
 */
namespace Archmage
{
    public enum DamageAdjustType
    {
        Add,
        Multiply,
        Percent,
        Instakill
    }
}
