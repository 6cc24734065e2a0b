// Stand-in for the Unity engine: Vector3Int, a 3D vector of ints (x, y and z are properties, as in the engine).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3Int : IEquatable<Vector3Int>
	{
		private int m_X;
		private int m_Y;
		private int m_Z;

		public Vector3Int(int x, int y, int z) { m_X = x; m_Y = y; m_Z = z; }
		public Vector3Int(int x, int y) : this(x, y, 0) { }

		public int x { get => m_X; set => m_X = value; }
		public int y { get => m_Y; set => m_Y = value; }
		public int z { get => m_Z; set => m_Z = value; }

		public int this[int index]
		{
			get => index switch { 0 => m_X, 1 => m_Y, 2 => m_Z, _ => throw new IndexOutOfRangeException("Invalid Vector3Int index addressed: " + index + "!") };
			set
			{
				switch (index)
				{
					case 0: m_X = value; break;
					case 1: m_Y = value; break;
					case 2: m_Z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3Int index addressed: " + index + "!");
				}
			}
		}

		public static Vector3Int zero => new Vector3Int(0, 0, 0);
		public static Vector3Int one => new Vector3Int(1, 1, 1);
		public static Vector3Int up => new Vector3Int(0, 1, 0);
		public static Vector3Int down => new Vector3Int(0, -1, 0);
		public static Vector3Int left => new Vector3Int(-1, 0, 0);
		public static Vector3Int right => new Vector3Int(1, 0, 0);
		public static Vector3Int forward => new Vector3Int(0, 0, 1);
		public static Vector3Int back => new Vector3Int(0, 0, -1);

		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public int sqrMagnitude => m_X * m_X + m_Y * m_Y + m_Z * m_Z;

		public void Set(int x, int y, int z) { m_X = x; m_Y = y; m_Z = z; }

		public static float Distance(Vector3Int a, Vector3Int b) => (a - b).magnitude;
		public static Vector3Int Min(Vector3Int a, Vector3Int b) => new Vector3Int(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3Int Max(Vector3Int a, Vector3Int b) => new Vector3Int(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public static Vector3Int Scale(Vector3Int a, Vector3Int b) => new Vector3Int(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3Int FloorToInt(Vector3 v) => new Vector3Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z));
		public static Vector3Int CeilToInt(Vector3 v) => new Vector3Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y), Mathf.CeilToInt(v.z));
		public static Vector3Int RoundToInt(Vector3 v) => new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));

		public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3Int operator -(Vector3Int a, Vector3Int b) => new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3Int operator -(Vector3Int a) => new Vector3Int(-a.x, -a.y, -a.z);
		public static Vector3Int operator *(Vector3Int a, Vector3Int b) => new Vector3Int(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3Int operator *(Vector3Int a, int b) => new Vector3Int(a.x * b, a.y * b, a.z * b);
		public static Vector3Int operator *(int a, Vector3Int b) => b * a;
		public static Vector3Int operator /(Vector3Int a, int b) => new Vector3Int(a.x / b, a.y / b, a.z / b);
		public static bool operator ==(Vector3Int a, Vector3Int b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3Int a, Vector3Int b) => !(a == b);

		public static implicit operator Vector3(Vector3Int v) => new Vector3(v.x, v.y, v.z);
		public static explicit operator Vector2Int(Vector3Int v) => new Vector2Int(v.x, v.y);

		public bool Equals(Vector3Int other) => this == other;
		public override bool Equals(object other) => other is Vector3Int v && this == v;
		public override int GetHashCode() => HashCode.Combine(m_X, m_Y, m_Z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", m_X, m_Y, m_Z);
	}
}
