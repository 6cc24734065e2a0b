/*
 * Location kinds. None sits at zero and marks an unset location.
 */
namespace Archmage
{
    public enum LocationType
    {
        None,
        Wizard,
        Town,
        Ruin,
        Store,
        Adventure
    }
}
