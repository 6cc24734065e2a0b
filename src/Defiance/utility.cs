using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Defiance
{
    /// <summary>
    /// Shared helpers: randomness, dice, list picking, parsing, text and maths.
    /// Every random member either takes a System.Random first or uses the shared <see cref="random"/>,
    /// which the game seeds through SetRandom/SetRandomSeed, so a seeded run repeats. The forms on a
    /// given Random are also extension methods on it, in ExtensionMethodRandom.
    /// </summary>
    public static class utility
    {
        /// <summary> What a While body asks for next. Both spellings are in use and mean the same. </summary>
        public enum LoopState { CONTINUE, BREAK, Continue = CONTINUE, Break = BREAK }

        public static System.Random random = new System.Random();

        #region Random sources

        public static void SetRandom(System.Random newRandom) => random = newRandom;

        public static System.Random SetRandomSeed(string seed) => random = NewRandom(seed);

        /// <summary> A new Random seeded from the shared one. </summary>
        public static System.Random NewRandom() => new System.Random(random.Next());

        public static System.Random NewRandom(long seed) => new System.Random((int)seed);

        /// <summary> The same string always gives the same sequence (string.GetHashCode differs per run). </summary>
        public static System.Random NewRandom(string seed) => new System.Random((int)seed.GetHashDJB2());

        /// <summary> A GUID drawn from the shared random, so seeded runs give the same ids. </summary>
        public static string NewGuid()
        {
            var bytes = new byte[16];
            random.NextBytes(bytes);
            return new Guid(bytes).ToString();
        }

        #endregion

        #region Numbers and dice

        /// <summary> Whole number from min to max, both included, in steps of step counted from min. </summary>
        public static int RandomRange(System.Random r, int min, int max, int step = 1) => min + step * (r ?? random).Next((max - min) / step + 1);
        public static int RandomRange(int min, int max, int step = 1) => RandomRange(random, min, max, step);
        public static float RandomRange(System.Random r, float min, float max) => min + (float)r.NextDouble() * (max - min);
        public static float RandomRange(float min, float max) => RandomRange(random, min, max);
        public static float RandomRange(System.Random r, float min, float max, float step) => min + step * r.Next((int)((max - min) / step + 1e-4f) + 1);

        /// <summary> Value from min to max in steps of 1/precision (precision 100 gives two decimals). </summary>
        public static float RandomRangePrecision(System.Random r, float min, float max, int precision = 100)
            => RandomRange(r, (int)Math.Round(min * precision), (int)Math.Round(max * precision)) / (float)precision;
        public static float RandomRangePrecision(float min, float max, int precision = 100) => RandomRangePrecision(random, min, max, precision);

        /// <summary> Like RandomRange, but the lower end is favoured: the lower of two rolls. </summary>
        public static int RandomRangeWeighted(System.Random r, int min, int max, int step = 1)
            => Math.Min(RandomRange(r, min, max, step), RandomRange(r, min, max, step));
        public static int RandomRangeWeighted(System.Random r, (int, int) range) => RandomRangeWeighted(r, range.Item1, range.Item2);
        public static int RandomRangeWeighted(int min, int max, int step = 1) => RandomRangeWeighted(random, min, max, step);

        /// <summary> Normally distributed around the middle of the range (min and max three deviations out), kept within it. </summary>
        public static float RandomRangeNormal(System.Random r, int min, int max)
        {
            double normal = Math.Sqrt(-2 * Math.Log(1 - r.NextDouble())) * Math.Cos(2 * Math.PI * r.NextDouble());
            return Clamp((float)((min + max) / 2.0 + normal * (max - min) / 6.0), min, max);
        }

        /// <summary> From -1 to 1, most often near 0. </summary>
        public static float RandomBinomial() => (float)(random.NextDouble() - random.NextDouble());

        /// <summary> Whole number from 0 to max, both included. </summary>
        public static int Random(System.Random r, int max) => r.Next(max + 1);
        public static int Random(int max) => Random(random, max);
        public static int RandomInt() => random.Next();
        public static bool RandomBool(System.Random r) => r.Next(2) == 0;
        public static bool RandomBool() => RandomBool(random);
        public static bool FlipHeads() => RandomBool(random);

        public static int d2(System.Random r) => r.Next(1, 3);
        public static int d2() => d2(random);
        public static int d3(System.Random r) => r.Next(1, 4);
        public static int d3() => d3(random);
        public static int d4() => random.Next(1, 5);
        public static int d6(System.Random r) => r.Next(1, 7);
        public static int d6() => d6(random);
        public static int d6x2(System.Random r) => d6(r) + d6(r);
        public static int d6x2() => d6x2(random);
        public static int d10(System.Random r) => r.Next(1, 11);
        public static int d10() => d10(random);
        public static int d20(System.Random r) => r.Next(1, 21);
        public static int d20() => d20(random);
        public static int d100(System.Random r) => r.Next(1, 101);
        public static int d100() => d100(random);

        /// <summary> The sum of count dice that each show min to max. </summary>
        public static float RollBunchOfDice(System.Random r, int count, int min, int max) => RollBunchOfDiceSeparated(r, count, min, max).Sum();
        public static float RollBunchOfDice(float count, float min, float max) => RollBunchOfDice(random, (int)count, (int)min, (int)max);

        /// <summary> Each of count dice that show min to max; by default d20s. </summary>
        public static List<int> RollBunchOfDiceSeparated(System.Random r, int count, int min = 1, int max = 20)
            => Enumerable.Range(0, count).Select(_ => RandomRange(r, min, max)).ToList();
        public static List<int> RollBunchOfDiceSeparated(int count, int min = 1, int max = 20) => RollBunchOfDiceSeparated(random, count, min, max);

        #endregion

        #region Picking from options

        public static T Choose<T>(System.Random r, params T[] options) => options.ChooseOne(r);
        public static T Choose<T>(System.Random r, List<T> options) => options.ChooseOne(r);
        public static T Choose<T>(params T[] options) => options.ChooseOne(random);
        public static T Choose<T>(List<T> options) => options.ChooseOne(random);

        public static T ChooseOne<T>(System.Random r, IEnumerable<T> options) => options.ChooseOne(r);
        public static T ChooseOne<T>(IEnumerable<T> options) => options.ChooseOne(random);

        public static TEnum ChooseOneEnum<TEnum>(System.Random r) where TEnum : struct, Enum => Enum.GetValues<TEnum>().ChooseOne(r);

        /// <summary> Index into count options where the first is the likeliest: weights count, count - 1, ..., 1. </summary>
        static int WeightedIndex(System.Random r, int count)
        {
            int roll = r.Next(count * (count + 1) / 2);
            int i = 0;
            while ((roll -= count - i) >= 0)
                i++;
            return i;
        }

        /// <summary> Earlier options are likelier than later ones; default when there are none. </summary>
        public static T ChooseOneWeighted<T>(System.Random r, IList<T> options) => options.Count == 0 ? default : options[WeightedIndex(r, options.Count)];
        public static T ChooseOneWeighted<T>(IList<T> options) => ChooseOneWeighted(random, options);
        public static T ChooseWeighted<T>(System.Random r, params T[] options) => ChooseOneWeighted(r, options);
        public static T ChooseWeighted<T>(params T[] options) => ChooseOneWeighted(random, options);
        public static T ChooseWeighted<T>(List<T> options) => ChooseOneWeighted(random, options);

        /// <summary> Removes and returns a pick where earlier options are likelier; default when there are none. </summary>
        public static T TakeOneWeighted<T>(System.Random r, List<T> options)
        {
            if (options.Count == 0) return default;
            return TakeAt(options, WeightedIndex(r, options.Count));
        }

        /// <summary> Picks option i with a chance of weights[i] out of the sum of the weights; a weight below zero counts as zero. </summary>
        public static T ChooseWeightedCustom<T>(System.Random r, IList<T> options, IList<float> weights)
        {
            double roll = r.NextDouble() * weights.Sum(w => Math.Max(0f, w));
            for (int i = 0; i < options.Count; i++)
            {
                roll -= Math.Max(0f, weights[i]);
                if (roll < 0) return options[i];
            }
            return options.LastOrDefault();
        }
        public static T ChooseWeightedCustom<T>(System.Random r, IList<T> options, IList<int> weights) => ChooseWeightedCustom(r, options, weights.Select(w => (float)w).ToList());
        public static T ChooseWeightedCustom<T>(IList<T> options, IList<float> weights) => ChooseWeightedCustom(random, options, weights);
        public static T ChooseWeightedCustom<T>(IList<T> options, IList<int> weights) => ChooseWeightedCustom(random, options, weights);
        public static string GetRandomValueWeighted(List<string> values, List<int> weights) => ChooseWeightedCustom(random, values, weights);

        /// <summary> count different options (all of them when there are fewer). The given list is left as it is. </summary>
        public static List<T> ChooseMultiple<T>(System.Random r, List<T> options, int count) => TakeMultiple(r, new List<T>(options), count);
        public static List<T> ChooseMultiple<T>(List<T> options, int count) => ChooseMultiple(random, options, count);

        /// <summary> count different indexes below total (all of them when there are fewer), in random order. </summary>
        public static List<int> ChooseRandomListIndexes(int total, int count) => ChooseMultiple(Enumerable.Range(0, total).ToList(), count);

        /// <summary> Removes a random element from the list and returns it; default when the list is empty. </summary>
        public static T Take<T>(System.Random r, List<T> list) => list.Count == 0 ? default : TakeAt(list, r.Next(list.Count));
        public static T Take<T>(List<T> list) => Take(random, list);

        /// <summary> Removes count random elements from the list (all of them when there are fewer) and returns them. </summary>
        public static List<T> TakeMultiple<T>(System.Random r, List<T> list, int count)
        {
            var taken = new List<T>();
            while (taken.Count < count && list.Count > 0)
                taken.Add(Take(r, list));
            return taken;
        }

        /// <summary> Removes the element at the index and returns it; default when the list is empty. </summary>
        public static T TakeAt<T>(List<T> list, int index)
        {
            if (list.Count == 0) return default;
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        #endregion

        #region Lists

        public static void AddMany<T>(List<T> list, T item, int count) => list.AddMany(item, count);
        public static List<T> Union<T>(IEnumerable<T> first, IEnumerable<T> second) => first.Union(second).ToList();
        public static string ListToString<T>(List<T> list) => list.ListToString();
        public static string ListToStringAnd(List<string> list) => list.ListToStringAnd();
        public static string OutputList<T>(List<T> list) => list.OutputList();

        /// <summary> "2 Years and 3 Days" from counts by name; zero counts are left out unless includeZeroes. </summary>
        public static string DictionaryCountToString(Dictionary<string, float> counts, bool includeZeroes)
            => counts.Where(x => includeZeroes || x.Value != 0).Select(x => $"{x.Value} {Pluralize(x.Key, x.Value)}").ListToStringAnd();

        public static bool IsInstanceOfAcceptableType(object obj, List<Type> acceptable, List<Type> excluded = null)
            => acceptable.Any(t => t.IsInstanceOfType(obj)) && (excluded == null || !excluded.Any(t => t.IsInstanceOfType(obj)));

        #endregion

        #region Parsing

        public static float ParseFloatSafely(string text)
        {
            if (TryParseFloatSafely(text, out float value)) return value;
            DLogger.Error($"Could not read \"{text}\" as a number.", ProcessTag.Defiance);
            return 0f;
        }

        /// <summary> Reads the number the same way on every machine (a dot for decimals). </summary>
        public static bool TryParseFloatSafely(string text, out float value)
            => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        public static int ParseIntSafely(string text, bool logErrors = true)
        {
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)) return value;
            if (logErrors) DLogger.Error($"Could not read \"{text}\" as a whole number.", ProcessTag.Defiance);
            return 0;
        }

        public static ulong ParseULongSafely(string text)
        {
            if (ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong value)) return value;
            DLogger.Error($"Could not read \"{text}\" as a whole number.", ProcessTag.Defiance);
            return 0;
        }

        #endregion

        #region Text

        /// <summary> The parts that have content, joined by the separator. </summary>
        public static string ElementsToStringOnlyContent(string separator, params string[] parts) => string.Join(separator, parts.Where(p => p.IsContent()));

        /// <summary> The word as is for a count of one, otherwise its plural. </summary>
        public static string Pluralize(string word, float count)
        {
            if (count == 1 || word.IsEmpty()) return word;
            if (word == "was") return "were";
            if (word.Length > 1 && word.EndsWith("y") && !"aeiou".Contains(word[^2])) return word.Substring(0, word.Length - 1) + "ies";
            if (word.EndsWith("s") || word.EndsWith("x") || word.EndsWith("ch") || word.EndsWith("sh")) return word + "es";
            return word + "s";
        }

        static readonly string[] numberWords = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        static readonly string[] tensWords = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

        /// <summary> 3 gives "three", 42 "forty-two"; numbers from 100 on, and below 0, stay digits. </summary>
        public static string NumberToWord(int number)
        {
            if (number < 0 || number >= 100) return number.ToString();
            if (number < 20) return numberWords[number];
            return tensWords[number / 10] + (number % 10 == 0 ? "" : "-" + numberWords[number % 10]);
        }

        /// <summary> "an" before a vowel, otherwise "a". </summary>
        public static string GetArticle(string word) => word.IsContent() && "aeiouAEIOU".Contains(word.TrimStart()[0]) ? "an" : "a";

        public static string CapitalizeWords(string text) => string.Join(" ", text.Split(' ').Select(w => w.Capitalize()));

        public static int CountWord(string text) => text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;

        #endregion

        #region Maths

        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * t;
        public static T Min<T>(T a, T b) where T : IComparable<T> => a.CompareTo(b) <= 0 ? a : b;
        public static T Max<T>(params T[] values) => values.Max();
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float value) => Math.Abs(value);
        public static float Average(params float[] values) => values.Average();
        public static float Average(List<float> values) => values.Average();
        public static float Truncate(float value) => (float)Math.Truncate(value);
        public static float RoundUp(float value) => (float)Math.Ceiling(value);

        public static float MoveTowards(float current, float target, float maxDelta)
            => Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;

        /// <summary> Where value lies from a (0) to b (1); outside the range it goes below 0 or above 1. </summary>
        public static float PercentBetweenTwoNumbers(float value, float a, float b) => (value - a) / (b - a);

        /// <summary> Where value lies from min (0) to max (1), kept within 0 to 1. </summary>
        public static float PercentWithinRange(float value, float min, float max) => Clamp(PercentBetweenTwoNumbers(value, min, max), 0f, 1f);

        /// <summary> The largest size from max down to min that divides total evenly; max when none does. </summary>
        public static int GetClosestWholeDivisor(int max, int min, int total)
        {
            for (int size = max; size >= min; size--)
                if (size > 0 && total % size == 0) return size;
            return max;
        }

        /// <summary> Whether width by height has the ratio ratioWidth:ratioHeight (16, 9 for 1920 by 1080). </summary>
        public static bool IsGivenRatio(int ratioWidth, int ratioHeight, int width, int height) => width * ratioHeight == height * ratioWidth;

        #endregion

        #region Loops

        /// <summary>
        /// Runs body while condition holds, at most maxIterations times. The body may return
        /// LoopState.Break to stop early. At the cap, onLimitReached runs, or an error is logged without one.
        /// </summary>
        public static void While(Func<bool> condition, Func<LoopState> body, int maxIterations = 100000, Action onLimitReached = null)
        {
            for (int i = 0; condition(); i++)
            {
                if (i >= maxIterations)
                {
                    if (onLimitReached != null) onLimitReached();
                    else DLogger.Error($"Loop stopped after {maxIterations} iterations.", ProcessTag.Defiance);
                    return;
                }
                if (body() == LoopState.Break) return;
            }
        }

        public static void While(Func<bool> condition, Action body, int maxIterations = 100000, Action onLimitReached = null)
            => While(condition, () => { body(); return LoopState.Continue; }, maxIterations, onLimitReached);

        /// <summary>
        /// Waits while condition holds, checking it (and running repeated) every everyNFrames frames.
        /// Gives up with an error after hardStop milliseconds.
        /// </summary>
        public static async Task WhileAsync(Func<bool> condition, Action repeated = null, int hardStop = 100000, int everyNFrames = 1)
        {
            var watch = Stopwatch.StartNew();
            while (condition())
            {
                if (watch.ElapsedMilliseconds >= hardStop)
                {
                    DLogger.Error($"Wait stopped after {hardStop} ms.", ProcessTag.Defiance);
                    return;
                }
                repeated?.Invoke();
                int frame = UnityEngine.Time.frameCount;
                while (UnityEngine.Time.frameCount - frame < everyNFrames && watch.ElapsedMilliseconds < hardStop)
                    await Task.Delay(1);
            }
        }

        #endregion
    }
}
