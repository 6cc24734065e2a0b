/*
 * Garlic plant under the Plant defaults whose population is redrawn each time the monthly cooldown
 * passes, saved through a nested row.
 */
namespace Archmage
{
	public class PlantGarlic : Plant
	{
		public PlantGarlic()
		: base()
		{
			name = "Garlic Plant";
			creates = new Garlic();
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
				// Overwrites the id drawn by the base constructor; rowType becomes
				// "Archmage.PlantGarlic+DataRow".
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				PlantGarlic resource = new PlantGarlic();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
