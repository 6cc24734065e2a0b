/*
 * Yellow agave bush with Plant's 1 to 6 range, renewable by default, saved and reloaded through
 * its nested row.
 */
namespace Archmage
{
	public class PlantAgaveYellow : Plant
	{
		public PlantAgaveYellow()
		{
			name = "Yellow Agave Bush";
			creates = new YellowAgave();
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
				// A fresh bush gets its name and item from the constructor; the row supplies
				// hasBeenProduced, known and population.
				PlantAgaveYellow resource = new PlantAgaveYellow();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
