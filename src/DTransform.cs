/*
 * Stores a position, a rotation as Euler angles and a scale as three DV3 values, copies them onto
 * a Unity GameObject or reads them from a Transform, and saves them through the game save system.
 * The saved row holds only the ids of the three vector rows. Loading first builds an empty
 * DTransform through Extract, and FillReference then replaces its vectors with the objects found
 * under those ids.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
public class DTransform : ISaveable
{
	public DV3 position = new DV3();
	public DV3 rotation = new DV3();
	public DV3 scale = new DV3(1, 1, 1);

	public DTransform() { }

	public DTransform(float x, float y, float z, float xrot = 0, float yrot = 0, float zrot = 0)
	{
		position = new DV3(x, y, z);
		rotation = new DV3(xrot, yrot, zrot);
		scale = new DV3(1, 1, 1);
	}

	/// <summary>
	/// Each vector is cloned, so editing the copy never changes the original.
	/// </summary>
	public DTransform Clone()
	{
		return new DTransform()
		{
			position = this.position.Clone(),
			rotation = this.rotation.Clone(),
			scale = this.scale.Clone()
		};
	}

	/// <summary>
	/// Position and rotation are set in world space, but scale is set as local scale.
	/// </summary>
	public void Apply(GameObject go)
	{
		go.transform.position = new Vector3(this.position.x, this.position.y, this.position.z);
		go.transform.rotation = Quaternion.Euler(this.rotation.x, this.rotation.y, this.rotation.z);
		go.transform.localScale = new Vector3(this.scale.x, this.scale.y, this.scale.z);
	}

	/// <summary>
	/// Reads the local position but the world Euler angles. Scale is not read, so the result keeps
	/// 1, 1, 1.
	/// </summary>
	public static DTransform CreateFrom(Transform transform)
	{
		return new DTransform(
				transform.localPosition.x, transform.localPosition.y, transform.localPosition.z,
				transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
	}

	public new class DataRow : BaseDataRow
	{
		public ulong position, rotation, scale;

		public DataRow()
		{
			this.id = GameSaveSystem.GetNextId();
			this.rowType = typeof(DTransform.DataRow).ToString();
		}

		public override ISaveable Extract()
		{
			return new DTransform();
		}
	}

	/// <summary>
	/// An object already visited returns its earlier id, so a shared transform is written only
	/// once. A null vector is stored as id 0.
	/// </summary>
	public virtual new ulong CreateDataRow()
	{
		if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

		DataRow row = new DataRow();
		GameSaveSystem.SaveRow(row, this);

		row.position = (position != null) ? position.CreateDataRow() : 0;
		row.rotation = (rotation != null) ? rotation.CreateDataRow() : 0;
		row.scale = (scale != null) ? scale.CreateDataRow() : 0;

		return row.id;
	}

	public virtual new void FillReference(BaseDataRow row)
	{
		DataRow data = row as DataRow;

		// The as cast gives null for any id whose object is not a DV3.
		position = GameSaveSystem.GetById(data.position) as DV3;
		rotation = GameSaveSystem.GetById(data.rotation) as DV3;
		scale = GameSaveSystem.GetById(data.scale) as DV3;
	}
}
}
