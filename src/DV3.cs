/*
 * A mutable three-float vector used instead of Vector3 where a value has to be saved. It offers
 * exact and rounded equality, arithmetic and an implicit conversion to Vector3. Its save row
 * copies the three floats, and Extract rebuilds the vector straight from them, so FillReference
 * has nothing to resolve.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
public class DV3 : IEquatable<DV3>, ISaveable
{
	public float x;
	public float y;
	public float z;

	public DV3() { }

	public DV3(float _x = 0, float _y = 0, float _z = 0)
	{
		this.x = _x;
		this.y = _y;
		this.z = _z;
	}

	public DV3(Vector3 vector)
	{
		this.x = vector.x;
		this.y = vector.y;
		this.z = vector.z;
	}

	/// <summary>
	/// MemberwiseClone copies the three floats, which gives an independent vector.
	/// </summary>
	public DV3 Clone() 
	{
		return (DV3)this.MemberwiseClone();
	}

	public override string ToString()
	{
		return string.Format("({0},{1},{2})", this.x, this.y, this.z);
	}

	/// <summary>
	/// The floats are compared exactly, and other must not be null.
	/// </summary>
	public bool Equals(DV3 other) {
		return this.x.Equals(other.x) && this.y.Equals(other.y) && this.z.Equals(other.z);
	}

	public override bool Equals(object obj)
	{
		if (obj is DV3) {
			return Equals((DV3)obj);
		} else {
			return false;
		}
	}

	/// <summary>
	/// Equal vectors give equal hashes, but different vectors can share one: (7,0,0) and (0,3,0)
	/// both weigh to 21.
	/// </summary>
	public override int GetHashCode()
	{
		return (this.x * 3.0f + this.y * 7.0f + this.z * 23.0f).GetHashCode();
	}

	/// <summary>
	/// Both sides are rounded to four places first, so 0.12341 and 0.12344 both become 0.1234 and
	/// count as equal.
	/// </summary>
	public bool AlmostEquals(DV3 other)
	{
		int decimalPlaces = 4;

		return this.Round(decimalPlaces).Equals(other.Round(decimalPlaces));
	}

	public DV3 Round()
	{
		return new DV3(Mathf.Round(this.x), Mathf.Round(this.y), Mathf.Round(this.z));
	}

	public DV3 Round(int decimalPlaces)
	{
		return new DV3(
			(float)System.Math.Round(this.x, decimalPlaces),
			(float)System.Math.Round(this.y, decimalPlaces),
			(float)System.Math.Round(this.z, decimalPlaces));
	}

	static public implicit operator Vector3(DV3 dv3)
	{
		return new Vector3(dv3.x, dv3.y, dv3.z);
	}

	static public DV3 operator +(DV3 rhs, DV3 lhs)
	{
		return new DV3(rhs.x+lhs.x, rhs.y+lhs.y, rhs.z+lhs.z);
	}

	/// <summary>
	/// The result is the first operand minus the second, whatever the parameter names say.
	/// </summary>
	static public DV3 operator -(DV3 rhs, DV3 lhs)
	{
		return new DV3(rhs.x-lhs.x, rhs.y-lhs.y, rhs.z-lhs.z);
	}

	static public DV3 operator -(DV3 dv3) {
		return dv3 * -1.0f;
	}

	static public DV3 operator *(DV3 dv3, float factor)
	{
		return new DV3(dv3.x*factor, dv3.y*factor, dv3.z*factor);
	}

	public new class DataRow : BaseDataRow
	{
		public float x;
		public float y;
		public float z;

		public DataRow()
		{
			this.id = GameSaveSystem.GetNextId();
			this.rowType = typeof(DV3.DataRow).ToString();
		}

		public override ISaveable Extract()
		{
			return new DV3()
			{
				x = this.x,
				y = this.y,
				z = this.z
			};
		}
	}

	/// <summary>
	/// A vector already visited returns its earlier id. Otherwise the three floats are copied into
	/// a new row.
	/// </summary>
	public virtual new ulong CreateDataRow()
	{
		if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

		DataRow row = new DataRow();
		GameSaveSystem.SaveRow(row, this);
		row.x = x;
		row.y = y;
		row.z = z;

		return row.id;
	}

	/// <summary>
	/// Left empty because a DV3 holds no references to other saved objects.
	/// </summary>
	public virtual new void FillReference(BaseDataRow row)
	{
	}
}
}
