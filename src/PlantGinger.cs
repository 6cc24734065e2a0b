/*
 * Ginger plant under the Plant defaults, saved and reloaded through its own nested row type.
 */
namespace Archmage
{
	public class PlantGinger : Plant
	{
		public PlantGinger()
		: base()
		{
			name = "Ginger Plant";
			creates = new Ginger();
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseResourceRow(this);
			// Returns the new row's id for the caller to store as a reference.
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
				// Starts from the constructor defaults before the row values are copied in.
				PlantGinger resource = new PlantGinger();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
