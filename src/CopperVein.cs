/*
 * Non-renewable copper source that saves as its own nested row type; loading rebuilds it from the
 * parameterless constructor, so only the shared Resource state travels through the row.
 */
namespace Archmage
{
	public class CopperVein : Resource
	{
		public CopperVein()
 		: base()
		{
			name = "Copper Vein";
			creates = new Copper();
			isRenewable = false;
        }

		public override ulong CreateDataRow()
		{
			// An object already written in this save returns its recorded id instead of getting a
			// second row.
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
				CopperVein resource = new CopperVein();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
