/*
 * Enumerations that describe a town: its population size, economic theme, distance, walls and
 * wealth.
 */
namespace Archmage.Bard.Shared
{
    public enum TownPopulation
    {
        /// <summary>
        /// Any is 0 here and in the other toggle enums, so a field left at its default value reads
        /// as Any.
        /// </summary>
        Any = 0,
        Village = 1,
        SmallTown = 2,
        LargeTown = 3,
        SmallCity = 4,
        LargeCity = 5,
    }

    public enum TownTheme
    {
        /// <summary>
        /// None is 0, so an unset theme is None; the other themes count up from 1 in declaration
        /// order.
        /// </summary>
        None = 0,
        Mining,
        Farming,
        Pastoral,
        Logging,
        Quarry,
        WineCountry,
        Herbalism,
        Frontier,
        Woodworking,
        Metalworking,
        Textile,
        College,
        Artistic,
        Noble,
        Market,
        Religious,
        Slaver
    }

    public enum TownToggle
    {
        Any = 0,
        Same,
        Nearby,
        Far,
        VeryFar
    }

    public enum TownWalledStatus
    {
        Any = 0,
        Walled = 1,
        NotWalled = 2
    }

    public enum WealthToggle
    {
        Any = 0,
        Destitute = 1,
        Poor = 2,
        Average = 3,
        High = 4,
        Affluent = 5
    }
}
