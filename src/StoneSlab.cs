/*
 * Non-renewable stone source with a production range of 10 to 45, produced once and saved through
 * its own nested row.
 */
namespace Archmage
{
	public class StoneSlab : Resource
	{
		public StoneSlab()
		: base()
		{
			name = "Stone Slab";
			creates = new Stone();
			// Overrides the base default of 1 for both bounds.
			min = 10;
			max = 45;
			isRenewable = false;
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
				// rowType becomes "Archmage.StoneSlab+DataRow", replacing the base row type.
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				StoneSlab resource = new StoneSlab();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
