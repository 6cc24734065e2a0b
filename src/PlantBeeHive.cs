/*
 * Bee hive producing honey under the Plant defaults, saved through a nested row type.
 */
namespace Archmage
{
	public class PlantBeeHive : Plant
	{
		public PlantBeeHive()
		{
			name = "Bee Hive";
			creates = new Honey();
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			// Copies the produced flag, the known flag and the population, and saves location and
			// lastProduced as row ids, with 0 when null.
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
				PlantBeeHive resource = new PlantBeeHive();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
