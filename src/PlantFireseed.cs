/*
 * Fireseed bush using Plant's 1 to 6 range and the monthly cooldown, saved through a nested row
 * type.
 */
namespace Archmage
{
	public class PlantFireseed : Plant
	{
		public PlantFireseed()
		: base()
		{
			name = "Fireseed Bush";
			creates = new FireSeed();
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
				// Location and lastProduced are not set here; FillReference restores them from the
				// row's ids.
				PlantFireseed resource = new PlantFireseed();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
