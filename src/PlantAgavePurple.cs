/*
 * Purple agave bush using Plant's range of 1 to 6 and the default monthly cooldown, saved through
 * a nested row type.
 */
namespace Archmage
{
	public class PlantAgavePurple : Plant
	{
		public PlantAgavePurple()
		{
			name = "Purple Agave Bush";
			creates = new PurpleAgave();
		}

		public override ulong CreateDataRow()
		{
			// Repeat visits within one save return the first id.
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
				// Replaces the base row id and sets rowType to
				// "Archmage.PlantAgavePurple+DataRow".
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				PlantAgavePurple resource = new PlantAgavePurple();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
