/*
 * Holds two int modifiers, both 4, for darkness cover and forest line of sight.
 */
namespace Archmage
{
    public class StatsModifier
    {
        public static readonly int CoverOfDarkness = 4;
        public static readonly int ForestLineOfSight = 4;
    }
}
