// Stand-in for the Unity engine: Random, the engine's shared random generator (here one seeded System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>
		/// A seed here starts a System.Random, whose numbers differ from those Unity's own
		/// generator gives for the same seed.
		/// </summary>
		public static void InitState(int seed) => generator = new System.Random(seed);

		// 0..1 with both ends included.
		public static float value => generator.Next(0x1000001) / (float)0x1000000;

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			return minInclusive < maxExclusive ? generator.Next(minInclusive, maxExclusive) : generator.Next(maxExclusive + 1, minInclusive + 1);
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), angle = Range(0f, 2f * MathF.PI), r = MathF.Sqrt(1f - z * z);
				return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * MathF.PI), r = MathF.Sqrt(value);
				return new Vector2(r * MathF.Cos(angle), r * MathF.Sin(angle));
			}
		}

		public static Quaternion rotation
		{
			get
			{
				float u1 = value, u2 = Range(0f, 2f * MathF.PI), u3 = Range(0f, 2f * MathF.PI);
				float a = MathF.Sqrt(1f - u1), b = MathF.Sqrt(u1);
				return new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3));
			}
		}
	}
}
