/*
 * Names of tracked game stats; BaseLegacy is a separate key from Legacy, not an alias.
 */
namespace Archmage.GameStats
{
    public static class GameStat
    {
        public const string Legacy = "Legacy";
        public const string Renown = "Renown";
        public const string Power = "Power";
        public const string Affluence = "Affluence";

        public const string BaseLegacy = "BaseLegacy";
    }
}
