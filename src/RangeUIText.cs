using Defiance;

namespace Archmage
{
    public static class RangeUIText
    {
        // you can call "Range.ToUIText" and it will easily convert it to a string for us
        // but should only be used for 1 off situations
        public static string ToUIText(this Range range)
        {
            if (range.min == range.max)
            {
                return range.min.ToString();
            }

            return string.Format("{0} to {1}", range.min, range.max);
        }

        // we need to pass it "bool isPositiveGood"
        // so when you have a non standard system like "Drunkenness" now positive(better) is -100, -75, -50, -25, 0
        // but if its healing ability then its 0, 25, 50, 75, 100
        // and the color of that text for us the ToUI. 100 is more drunk but you are better at healing 
        public static string ToUITextGoodBad(this Range range, bool isPositiveGood = true)
        {
            if (range.min == range.max)
            {
                return GetValueGoodBad(range.min, isPositiveGood);
            }

            string minString = GetValueGoodBad(range.min, isPositiveGood);
            string maxString = GetValueGoodBad(range.max, isPositiveGood);

            return minString + " to " + maxString;
        }

        /// <summary>
        /// A value is good when positive values are good and the value is at least 0, or when
        /// isPositiveGood is false and the value is at most 0. For example, with isPositiveGood true,
        /// -25 is bad and 0 is good.
        /// </summary>
        private static string GetValueGoodBad(float value, bool isPositiveGood)
        {
            bool isGood = isPositiveGood ? (value >= 0) : (value <= 0);
            return Tag.GoodBad(value.ToString(), isGood);
        }
    }
}
