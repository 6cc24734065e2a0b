// Stand-in for Newtonsoft.Json.UnityConverters (Newtonsoft.Json.UnityConverters, .Math): the converters that write a
// Unity value type as a JSON object of its fields ({x,y}, {x,y,z}, {x,y,z,w}, {r,g,b,a}, {e00..e33}) and read it back.
// A field missing from the JSON keeps its default.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Newtonsoft.Json.UnityConverters
{
	public abstract class PartialConverter<T> : JsonConverter where T : struct
	{
		private readonly string[] names;
		private readonly bool integers;

		protected PartialConverter(bool integers, params string[] names)
		{
			this.names = names;
			this.integers = integers;
		}

		protected abstract double[] GetValues(T value);

		protected abstract T Create(double[] values);

		public override bool CanConvert(Type objectType) => objectType == typeof(T) || objectType == typeof(T?);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) return objectType == typeof(T) ? default(T) : null;
			JObject json = JObject.Load(reader);
			return Create(names.Select(n => json[n] is JValue { Value: not null } v ? v.Value<double>() : 0d).ToArray());
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}

			double[] values = GetValues((T)value);
			writer.WriteStartObject();
			for (int i = 0; i < names.Length; i++)
			{
				writer.WritePropertyName(names[i]);
				if (integers) writer.WriteValue((long)values[i]);
				else writer.WriteValue((float)values[i]);
			}

			writer.WriteEndObject();
		}
	}
}

namespace Newtonsoft.Json.UnityConverters.Math
{
	public class Vector2Converter : PartialConverter<Vector2>
	{
		public Vector2Converter() : base(false, "x", "y") { }

		protected override double[] GetValues(Vector2 v) => new double[] { v.x, v.y };

		protected override Vector2 Create(double[] v) => new Vector2((float)v[0], (float)v[1]);
	}

	public class Vector2IntConverter : PartialConverter<Vector2Int>
	{
		public Vector2IntConverter() : base(true, "x", "y") { }

		protected override double[] GetValues(Vector2Int v) => new double[] { v.x, v.y };

		protected override Vector2Int Create(double[] v) => new Vector2Int((int)v[0], (int)v[1]);
	}

	public class Vector3Converter : PartialConverter<Vector3>
	{
		public Vector3Converter() : base(false, "x", "y", "z") { }

		protected override double[] GetValues(Vector3 v) => new double[] { v.x, v.y, v.z };

		protected override Vector3 Create(double[] v) => new Vector3((float)v[0], (float)v[1], (float)v[2]);
	}

	public class Vector4Converter : PartialConverter<Vector4>
	{
		public Vector4Converter() : base(false, "x", "y", "z", "w") { }

		protected override double[] GetValues(Vector4 v) => new double[] { v.x, v.y, v.z, v.w };

		protected override Vector4 Create(double[] v) => new Vector4((float)v[0], (float)v[1], (float)v[2], (float)v[3]);
	}

	public class QuaternionConverter : PartialConverter<Quaternion>
	{
		public QuaternionConverter() : base(false, "x", "y", "z", "w") { }

		protected override double[] GetValues(Quaternion q) => new double[] { q.x, q.y, q.z, q.w };

		protected override Quaternion Create(double[] v) => new Quaternion((float)v[0], (float)v[1], (float)v[2], (float)v[3]);
	}

	public class ColorConverter : PartialConverter<Color>
	{
		public ColorConverter() : base(false, "r", "g", "b", "a") { }

		protected override double[] GetValues(Color c) => new double[] { c.r, c.g, c.b, c.a };

		protected override Color Create(double[] v) => new Color((float)v[0], (float)v[1], (float)v[2], (float)v[3]);
	}

	public class Color32Converter : PartialConverter<Color32>
	{
		public Color32Converter() : base(true, "r", "g", "b", "a") { }

		protected override double[] GetValues(Color32 c) => new double[] { c.r, c.g, c.b, c.a };

		protected override Color32 Create(double[] v) => new Color32((byte)v[0], (byte)v[1], (byte)v[2], (byte)v[3]);
	}

	// eRC is the element in row R, column C.
	public class Matrix4x4Converter : PartialConverter<Matrix4x4>
	{
		public Matrix4x4Converter() : base(false, Enumerable.Range(0, 16).Select(i => $"e{i / 4}{i % 4}").ToArray()) { }

		protected override double[] GetValues(Matrix4x4 m) => Enumerable.Range(0, 16).Select(i => (double)m[i / 4, i % 4]).ToArray();

		protected override Matrix4x4 Create(double[] v)
		{
			var m = new Matrix4x4();
			for (int i = 0; i < 16; i++) m[i / 4, i % 4] = (float)v[i];
			return m;
		}
	}

	// The engine stand-in has no SphericalHarmonicsL2 (the game holds none), so this converter takes no type.
	public class SphericalHarmonicsL2Converter : JsonConverter
	{
		/// <summary>
		/// This stub never accepts any type, so a serializer never picks it, whereas the library's
		/// converter handles SphericalHarmonicsL2.
		/// </summary>
		public override bool CanConvert(Type objectType) => false;

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
			throw new NotSupportedException();

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
	}
}
