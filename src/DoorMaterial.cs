/*
 * Materials a door can be made of, valued from Wood at 0 to Stone at 3.
 */
namespace Archmage
{
    public enum DoorMaterial
    {
        Wood,
        WoodReinforced,
        Metal,
        Stone
    }
}
