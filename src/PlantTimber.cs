/*
 * Timber trees yielding wood under the Plant defaults, saved as a nested row type.
 */
namespace Archmage
{
	public class PlantTimber : Plant
	{
		public PlantTimber()
		{
			name = "Timber Trees";
			creates = new Wood();
		}

		public override ulong CreateDataRow()
		{
			// Repeat visits in one save return the recorded id rather than writing another row.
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
				// Rebuilt via the parameterless constructor before the base fields are copied.
				PlantTimber resource = new PlantTimber();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
