/*
 * Nut tree using the Plant range of 1 to 6, saved through its own nested row type.
 */
namespace Archmage
{
	public class PlantNut : Plant
	{
		public PlantNut()
		{
			name = "Nut Tree";
			creates = new Nuts();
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
				// Takes a second id, replacing the one from the base constructor; rowType names
				// this nested type.
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				PlantNut resource = new PlantNut();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
