/*
 * Sixteen gem kinds. No numbers are set explicitly, so they take the values 0 to 15 in the order
 * listed.
 */
namespace Archmage
{
    public enum Gems
    {
        Amethyst,
        Garnet,
        Moonstone,
        Pearl,
        Turquoise,
        Aquamarine,
        BlackPearl,
        Topaz,
        Emerald,
        FireOpal,
        Sapphire,
        PinkTopaz,
        Ruby,
        WhiteDiamond,
        PinkDiamond,
        RedDiamond
    }
}
