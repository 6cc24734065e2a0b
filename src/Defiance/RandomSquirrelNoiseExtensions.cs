using System.Collections.Generic;
using SquirrelNoise5;

namespace Defiance
{
    /// <summary>
    /// Squirrel Noise 5 hashes of seeds, and picks fixed by a noise position.
    /// </summary>
    public static class RandomSquirrelNoiseExtensions
    {
        /// <summary>
        /// The low 32 bits hashed with the high 32 bits as seed.
        /// </summary>
        public static uint GetHashSQN5(this long value)
        {
            return RandomSquirrelNoise.Noise(unchecked((int)value), unchecked((uint)(value >> 32)));
        }

        /// <summary>
        /// Each character hashed in turn, with the hash so far as seed.
        /// </summary>
        public static uint GetHashSQN5(this string value)
        {
            uint hash = 0;
            foreach (char c in value)
            {
                hash = RandomSquirrelNoise.Noise(c, hash);
            }
            return hash;
        }

        /// <summary>
        /// The item at a place fixed by the position (x, y), so the same noise and position always
        /// pick the same item.
        /// </summary>
        public static T ChooseOne<T>(this IList<T> list, RandomSquirrelNoise random, int x, int y)
        {
            return list[random.Random(list.Count - 1, x, y)];
        }
    }
}
