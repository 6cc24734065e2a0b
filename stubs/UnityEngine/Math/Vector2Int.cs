// Stand-in for the Unity engine: Vector2Int, a 2D vector of ints (x and y are properties, as in the engine).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2Int : IEquatable<Vector2Int>
	{
		private int m_X;
		private int m_Y;

		public Vector2Int(int x, int y) { m_X = x; m_Y = y; }

		public int x { get => m_X; set => m_X = value; }
		public int y { get => m_Y; set => m_Y = value; }

		public int this[int index]
		{
			get => index switch { 0 => m_X, 1 => m_Y, _ => throw new IndexOutOfRangeException("Invalid Vector2Int index addressed: " + index + "!") };
			set { if (index == 0) m_X = value; else if (index == 1) m_Y = value; else throw new IndexOutOfRangeException("Invalid Vector2Int index addressed: " + index + "!"); }
		}

		public static Vector2Int zero => new Vector2Int(0, 0);
		public static Vector2Int one => new Vector2Int(1, 1);
		public static Vector2Int up => new Vector2Int(0, 1);
		public static Vector2Int down => new Vector2Int(0, -1);
		public static Vector2Int left => new Vector2Int(-1, 0);
		public static Vector2Int right => new Vector2Int(1, 0);

		public float magnitude => MathF.Sqrt(m_X * m_X + m_Y * m_Y);
		public int sqrMagnitude => m_X * m_X + m_Y * m_Y;

		public void Set(int x, int y) { m_X = x; m_Y = y; }
		/// <summary>
		/// Unity raises each component to min first and then caps it at max, so max wins when a min
		/// component exceeds its max. Here the cap comes first and min wins: with min.x 5, max.x 3
		/// and x 4, this gives 5 where Unity gives 3.
		/// </summary>
		public void Clamp(Vector2Int min, Vector2Int max) => this = Max(min, Min(max, this));

		public static float Distance(Vector2Int a, Vector2Int b) => (a - b).magnitude;
		public static Vector2Int Min(Vector2Int a, Vector2Int b) => new Vector2Int(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
		public static Vector2Int Max(Vector2Int a, Vector2Int b) => new Vector2Int(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		public static Vector2Int Scale(Vector2Int a, Vector2Int b) => new Vector2Int(a.x * b.x, a.y * b.y);
		public static Vector2Int FloorToInt(Vector2 v) => new Vector2Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y));
		public static Vector2Int CeilToInt(Vector2 v) => new Vector2Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y));
		public static Vector2Int RoundToInt(Vector2 v) => new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));

		public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new Vector2Int(a.x + b.x, a.y + b.y);
		public static Vector2Int operator -(Vector2Int a, Vector2Int b) => new Vector2Int(a.x - b.x, a.y - b.y);
		public static Vector2Int operator -(Vector2Int a) => new Vector2Int(-a.x, -a.y);
		public static Vector2Int operator *(Vector2Int a, Vector2Int b) => new Vector2Int(a.x * b.x, a.y * b.y);
		public static Vector2Int operator *(Vector2Int a, int b) => new Vector2Int(a.x * b, a.y * b);
		public static Vector2Int operator *(int a, Vector2Int b) => b * a;
		public static Vector2Int operator /(Vector2Int a, int b) => new Vector2Int(a.x / b, a.y / b);
		public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);

		public static implicit operator Vector2(Vector2Int v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3Int(Vector2Int v) => new Vector3Int(v.x, v.y, 0);

		public bool Equals(Vector2Int other) => this == other;
		public override bool Equals(object other) => other is Vector2Int v && this == v;
		public override int GetHashCode() => HashCode.Combine(m_X, m_Y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", m_X, m_Y);
	}
}
