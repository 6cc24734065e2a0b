/*
 * Snowmoss colony using the Plant range and monthly cooldown, saved through its own nested row
 * type.
 */
namespace Archmage
{
	public class PlantSnowmoss : Plant
	{
		public PlantSnowmoss()
		: base()
		{
			name = "Snowmoss Colony";
			creates = new SnowMoss();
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
				// Design values come from the constructor, so only the produced flag, the known
				// flag and the population are read from the row.
				PlantSnowmoss resource = new PlantSnowmoss();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
