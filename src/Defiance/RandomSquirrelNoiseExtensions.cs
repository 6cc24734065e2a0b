using SquirrelNoise5;

namespace Defiance
{
    /// <summary>
    /// Squirrel Noise 5 hashes of seeds, for turning a seed string or number into a fixed seed.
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
    }
}
