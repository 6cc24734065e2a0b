/*
 * Lemongrass patch under the Plant defaults, saved as a nested row type and recreated by its
 * parameterless constructor on load.
 */
namespace Archmage
{
	public class PlantLemongrass : Plant
	{
		public PlantLemongrass()
		: base()
		{
			name = "Lemongrass Patch";
			creates = new LemonGrass();
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			// The base fields are written after SaveRow; location and lastProduced become ids,
			// with 0 when null.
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
				PlantLemongrass resource = new PlantLemongrass();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
