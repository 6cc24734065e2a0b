/*
 * Lets any System.Random instance call the random helpers of utility directly, as in random.d6()
 * or random.Choose(a, b, c). Every member passes the instance it was called on as the first
 * argument to the matching utility method, so the draw comes from that generator, and defaults
 * such as step 1 or precision 100 are set here. RandomPercent does one step more: with decimals 2
 * it passes precision 10^2 = 100, then divides the drawn percent by 100, so a draw of 25 becomes
 * 0.25.
 */
using System.Collections.Generic;

namespace Defiance
{
    /// <summary> The random members of utility as extension methods on a given System.Random. </summary>
    public static class ExtensionMethodRandom
    {
        /// <summary>
        /// The int overload also takes a step, default 1; the float overload has none.
        /// </summary>
        public static int RandomRange(this System.Random random, int min, int max, int step = 1) => utility.RandomRange(random, min, max, step);
        public static float RandomRange(this System.Random random, float min, float max) => utility.RandomRange(random, min, max);
        public static float RandomRangePrecision(this System.Random random, float min, float max, int precision = 100) => utility.RandomRangePrecision(random, min, max, precision);
        public static int RandomRangeWeighted(this System.Random random, int min, int max, int step = 1) => utility.RandomRangeWeighted(random, min, max, step);

        /// <summary> A percent from min to max, returned as a fraction (30 gives 0.3), with the given decimals on the percent. </summary>
        public static float RandomPercent(this System.Random random, int min, int max, int decimals = 0)
            => utility.RandomRangePrecision(random, min, max, (int)System.Math.Pow(10, decimals)) / 100f;

        public static int d6(this System.Random random) => utility.d6(random);
        public static int d10(this System.Random random) => utility.d10(random);
        public static int d100(this System.Random random) => utility.d100(random);
        /// <summary>
        /// The params form accepts options inline and the List form an existing list; ChooseOne
        /// accepts any IEnumerable.
        /// </summary>
        public static T Choose<T>(this System.Random random, params T[] options) => utility.Choose(random, options);
        public static T Choose<T>(this System.Random random, List<T> options) => utility.Choose(random, options);
        public static T ChooseOne<T>(this System.Random random, IEnumerable<T> options) => utility.ChooseOne(random, options);
        public static T ChooseWeightedCustom<T>(this System.Random random, IList<T> options, IList<int> weights) => utility.ChooseWeightedCustom(random, options, weights);
        public static T Take<T>(this System.Random random, List<T> list) => utility.Take(random, list);
        public static List<T> TakeMultiple<T>(this System.Random random, List<T> list, int count) => utility.TakeMultiple(random, list, count);
    }
}
