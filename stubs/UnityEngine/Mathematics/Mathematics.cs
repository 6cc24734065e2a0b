// Stand-in for the Unity Mathematics package (Unity.Mathematics): float2, math.pow/sqrt/clamp and noise.snoise.
using System;

namespace Unity.Mathematics
{
	public struct float2 : IEquatable<float2>
	{
		public float x;
		public float y;

		public float2(float x, float y) { this.x = x; this.y = y; }

		public bool Equals(float2 other) => x == other.x && y == other.y;
		public override bool Equals(object o) => o is float2 v && Equals(v);
		/// <summary>
		/// The hash comes from HashCode.Combine, which .NET seeds anew in each process, so it
		/// changes from run to run; Unity's float2 hashes its fields with math.hash, whose value
		/// stays the same across runs.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => $"float2({x}f, {y}f)";
	}

	public static class math
	{
		public static float pow(float x, float y) => MathF.Pow(x, y);
		public static float sqrt(float x) => MathF.Sqrt(x);
		public static float clamp(float x, float a, float b) => MathF.Max(a, MathF.Min(b, x));
	}

	public static class noise
	{
		// 2D simplex noise (the permutation-polynomial form), roughly in -1..1.
		public static float snoise(float2 v)
		{
			const float cx = 0.211324865405187f, cy = 0.366025403784439f, cz = -0.577350269189626f, cw = 0.024390243902439f;
			float s = (v.x + v.y) * cy;
			float ix = MathF.Floor(v.x + s), iy = MathF.Floor(v.y + s);
			float t = (ix + iy) * cx;
			float x0 = v.x - ix + t, y0 = v.y - iy + t;
			float i1x = x0 > y0 ? 1f : 0f, i1y = 1f - i1x;
			float x1 = x0 + cx - i1x, y1 = y0 + cx - i1y, x2 = x0 + cz, y2 = y0 + cz;
			ix = Mod289(ix);
			iy = Mod289(iy);
			float p0 = Permute(Permute(iy) + ix), p1 = Permute(Permute(iy + i1y) + ix + i1x), p2 = Permute(Permute(iy + 1f) + ix + 1f);
			return 130f * (Corner(p0, x0, y0, cw) + Corner(p1, x1, y1, cw) + Corner(p2, x2, y2, cw));
		}

		private static float Corner(float p, float x, float y, float cw)
		{
			float m = MathF.Max(0.5f - (x * x + y * y), 0f);
			m *= m;
			m *= m;
			float gx = 2f * Fract(p * cw) - 1f;
			float h = MathF.Abs(gx) - 0.5f;
			float a0 = gx - MathF.Floor(gx + 0.5f);
			m *= 1.79284291400159f - 0.85373472095314f * (a0 * a0 + h * h);
			return m * (a0 * x + h * y);
		}

		private static float Mod289(float x) => x - MathF.Floor(x * (1f / 289f)) * 289f;
		private static float Permute(float x) => Mod289((34f * x + 1f) * x);
		private static float Fract(float x) => x - MathF.Floor(x);
	}
}
