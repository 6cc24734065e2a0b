/*
 * Non-renewable marble source saved as its own row type and rebuilt by its parameterless
 * constructor on load.
 */
namespace Archmage
{
	public class MarbleSlab : Resource
	{
		public MarbleSlab()
		: base()
		{
			name = "Marble Slab";
			creates = new Marble();
			isRenewable = false;
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			// Hands the row to SaveRow before SetBaseResourceRow writes the base fields and saves
			// location and lastProduced.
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
				MarbleSlab resource = new MarbleSlab();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
