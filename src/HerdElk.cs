/*
 * Elk herd using the Herd defaults, saved through a nested row that carries only the shared
 * Resource fields.
 */
namespace Archmage
{
	public class HerdElk : Herd
	{
		public HerdElk()
		: base()
		{
			name = "Elk Herd";
			creates = new Elk();
		}

		public override ulong CreateDataRow()
		{
			// Returns the id already recorded if this herd was written earlier in the same save.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseResourceRow(this);
			return dataRow.id;
		}

		public class DataRow : ResourceDataRow
		{
			public DataRow()
			: base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				HerdElk resource = new HerdElk();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
