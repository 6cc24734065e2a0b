/*
 * Labels for a change in legacy score, with two grades each of better and worse.
 */
namespace Archmage.Legacy
{
    public static class LegacyScoreAdjustmentType
    {
        public const string Better = "Better";
        public const string SignificantlyBetter = "SignificantlyBetter";
        public const string Worse = "Worse";
        public const string SignificantlyWorse = "SignificantlyWorse";
    }
}
