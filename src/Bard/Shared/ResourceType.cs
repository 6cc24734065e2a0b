namespace Archmage.Bard.Shared
{
    /// <summary>
    /// Refers to an item that can be obtained within the game.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// Members without an explicit value count up from the one before, so Copper is 19 and
        /// Silver 20.
        /// </summary>
        BlackSand = 1,
        Jade,
        Marble,
        Metal,
        Stone,
        Garlic,
        Ginger,
        Lemongrass,
        Cocoa,
        YellowAgave,
        PurpleAgave,
        Honey,
        Rose,
        FireSeed,
        SnowMoss,
        Wood,
        Herbs,
        Copper,
        Silver,
        /// <summary>
        /// Elk is set to 21 so that Livestock, Nut and Dye follow at 22, 23 and 24.
        /// </summary>
        Elk = 21,
        Livestock,
        Nut,
        Dye
    }
}
