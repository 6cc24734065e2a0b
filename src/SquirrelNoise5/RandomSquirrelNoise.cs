using Defiance;

namespace SquirrelNoise5
{
    /// <summary>
    /// A System.Random whose every result is a noise hash of the seed and a position, so the same
    /// seed always gives the same values. The positional methods (RandomRange, Random, Roll, d20,
    /// Generate) depend only on their arguments; the System.Random methods walk an internal
    /// position that advances by one per draw.
    /// </summary>
    public class RandomSquirrelNoise : System.Random
    {
        private const uint BitNoise1 = 0xD2A80A3F;
        private const uint BitNoise2 = 0xA884F197;
        private const uint BitNoise3 = 0x6C736F4B;
        private const uint BitNoise4 = 0xB79F3ABB;
        private const uint BitNoise5 = 0x1B56C4F5;
        private const int PrimeY = 198491317;

        private readonly uint seed;
        private int position;

        /// <summary>
        /// Seeded from the shared System.Random, so each instance differs.
        /// </summary>
        public RandomSquirrelNoise() : this(unchecked((uint)System.Random.Shared.Next(int.MinValue, int.MaxValue)))
        {
        }

        public RandomSquirrelNoise(string seed) : this(seed.GetHashSQN5())
        {
        }

        private RandomSquirrelNoise(uint seed)
        {
            this.seed = seed;
        }

        /// <summary>
        /// Squirrel Noise 5: the position is multiplied, offset by the seed and mixed with shifts
        /// and the five bit-noise constants.
        /// </summary>
        internal static uint Noise(int position, uint seed)
        {
            unchecked
            {
                uint mangled = (uint)position;
                mangled *= BitNoise1;
                mangled += seed;
                mangled ^= mangled >> 9;
                mangled += BitNoise2;
                mangled ^= mangled >> 11;
                mangled *= BitNoise3;
                mangled ^= mangled >> 13;
                mangled += BitNoise4;
                mangled ^= mangled >> 15;
                mangled *= BitNoise5;
                mangled ^= mangled >> 17;
                return mangled;
            }
        }

        private uint Noise(int x, int y)
        {
            return Noise(unchecked(x + PrimeY * y), seed);
        }

        /// <summary>
        /// Maps a noise value onto min..max, both included.
        /// </summary>
        private static int InRange(uint noise, int min, int max)
        {
            if (max <= min)
                return min;
            return (int)(min + (long)(noise % (ulong)((long)max - min + 1)));
        }

        /// <summary>
        /// A value from min to max, both included, fixed by the position.
        /// </summary>
        public int RandomRange(int min, int max, int position)
        {
            return InRange(Noise(position, seed), min, max);
        }

        /// <summary>
        /// A value from min to max, both included, fixed by the two-dimensional position (x, y).
        /// </summary>
        public int RandomRange(int min, int max, int x, int y)
        {
            return InRange(Noise(x, y), min, max);
        }

        /// <summary>
        /// A value from 0 to max, both included, fixed by the position (x, y).
        /// </summary>
        public int Random(int max, int x, int y)
        {
            return InRange(Noise(x, y), 0, max);
        }

        /// <summary>
        /// True when a d100 at the position comes up at or under chance, so chance is a percentage.
        /// </summary>
        public bool Roll(int chance, int position)
        {
            return RandomRange(1, 100, position) <= chance;
        }

        public int d20(int position)
        {
            return RandomRange(1, 20, position);
        }

        /// <summary>
        /// The raw noise at (x, y), for use as a seed.
        /// </summary>
        public int Generate(int x, int y)
        {
            return unchecked((int)Noise(x, y));
        }

        private uint NextNoise()
        {
            return Noise(position++, seed);
        }

        protected override double Sample()
        {
            return NextNoise() / 4294967296.0;
        }

        public override double NextDouble()
        {
            return Sample();
        }

        public override int Next()
        {
            return (int)(NextNoise() >> 1) % int.MaxValue;
        }

        public override int Next(int maxValue)
        {
            return Next(0, maxValue);
        }

        /// <summary>
        /// As System.Random: minValue included, maxValue excluded, minValue when they are equal.
        /// </summary>
        public override int Next(int minValue, int maxValue)
        {
            return InRange(NextNoise(), minValue, maxValue - 1);
        }

        public override void NextBytes(byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = (byte)NextNoise();
        }
    }
}
