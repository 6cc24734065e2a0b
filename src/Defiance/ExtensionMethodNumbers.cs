using System;
using System.Linq;
using Tag = Archmage.Tag;

namespace Defiance
{
    /// <summary> Extension methods on whole numbers. </summary>
    public static class ExtensionMethodInt
    {
        /// <summary> True with a chance of percent in 100, on the given Random or the shared one. </summary>
        public static bool Roll(this int percent, System.Random random = null) => (random ?? utility.random).Next(100) < percent;

        /// <summary> 25 gives 0.25. </summary>
        public static float ToPercent(this int percent) => percent / 100f;

        /// <summary> From min (this) to max, both included, in steps of step. </summary>
        public static int RandomRange(this int min, int max, int step = 1) => utility.RandomRange(min, max, step);

        public static bool Between(this int value, Archmage.Range range) => range.Contains(value);

        public static bool IsOdd(this int value) => value % 2 != 0;

        public static int Clamp(this int value, int min, int max) => utility.Clamp(value, min, max);

        /// <summary> "+3", "-2", "0". </summary>
        public static string ToStringPlusMinus(this int value) => value > 0 ? "+" + value : value.ToString();

        /// <summary> 1st, 2nd, 3rd, 4th, 11th, 21st... </summary>
        public static string AddSuffixToNumber(this int number)
        {
            int lastTwo = Math.Abs(number) % 100;
            if (lastTwo >= 11 && lastTwo <= 13) return number + "th";
            return number + (lastTwo % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };
        }

        public static string GoodBadNumber(this int value) => Tag.GoodBadNumber(value);
        public static string TagStamina(this int value) => Tag.Stamina(value);
        public static string TagTime(this int value) => Tag.Time(value);
        public static string TagRelationship(this int value) => Tag.Relationship(value);
    }

    /// <summary> Extension methods on fractional numbers. </summary>
    public static class ExtensionMethodFloat
    {
        /// <summary> True with a chance of percent in 100, on the given Random or the shared one. </summary>
        public static bool Roll(this float percent, System.Random random = null) => (random ?? utility.random).NextDouble() * 100 < percent;

        /// <summary> 25 gives 0.25. </summary>
        public static float ToPercent(this float percent) => percent / 100f;

        /// <summary> "+1.5", "-2", "0". With toInt the value is cut to a whole number first; truncateZeroes keeps at most two decimals. </summary>
        public static string ToStringPlusMinus(this float value, bool truncateZeroes = true, bool toInt = false)
        {
            if (toInt) value = (int)value;
            string text = truncateZeroes ? value.ToString("0.##") : value.ToString();
            return value > 0 ? "+" + text : text;
        }

        public static float MoveTowards(this float current, float target, float maxDelta) => utility.MoveTowards(current, target, maxDelta);

        /// <summary> The step nearest to the value. </summary>
        public static float RoundToNearest(this float value, float[] steps) => steps.OrderBy(step => Math.Abs(step - value)).First();

        public static string GoodBadNumber(this float value) => Tag.GoodBadNumber(value);
    }
}
