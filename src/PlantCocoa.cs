/*
 * Cocoa tree under the Plant defaults, saved as its own nested row type and rebuilt from the
 * parameterless constructor.
 */
namespace Archmage
{
	public class PlantCocoa : Plant
	{
		public PlantCocoa()
		{
			name = "Cocoa Tree";
			creates = new CocoaBean();
		}

		public override ulong CreateDataRow()
		{
			// An object already in visitedObjects reuses its id, so shared references resolve to
			// one row.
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
				PlantCocoa resource = new PlantCocoa();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
