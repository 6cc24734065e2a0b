/*
 * Rose bush under the Plant defaults, saved and restored through a nested row that carries the
 * shared Resource fields.
 */
namespace Archmage
{
	public class PlantRose : Plant
	{
		public PlantRose()
		{
			name = "Rose Bush";
			// GetResourceForItem finds this resource when an item's id matches this Rose's id.
			creates = new Rose();
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseResourceRow(this);
			return dataRow.id;
		}

		public class DataRow : ResourceDataRow
		{
			public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				PlantRose resource = new PlantRose();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
