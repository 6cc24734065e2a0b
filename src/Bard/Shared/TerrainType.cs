namespace Archmage.Bard.Shared
{
    /// <summary>
    /// Denotes the kinds of terrain that can appear on the overworld map.
    /// </summary>
    public enum TerrainType
    {
        /// <summary>
        /// Values go up in steps of ten, and None sits far above the real terrains at 999.
        /// </summary>
        Any = 0,
        Beach = 10,
        Bog = 20,
        Chasm = 30,
        Desert = 40,
        Forest = 50,
        Grasslands = 60,
        Hill = 70,
        Lake = 80,
        Lava = 90,
        Mountain = 100,
        Ocean = 110,
        Plains = 120,
        Tundra = 130,
        Volcano = 140,
        Road = 150,
        River = 160,
        None = 999
    }
}
