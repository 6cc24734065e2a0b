/*
 * Non-renewable jade vein: Produce fills it once, and later calls return early because
 * hasBeenProduced is set.
 */
namespace Archmage
{
	public class JadeVein : Resource
	{
		public JadeVein()
		{
			name = "Jade Vein";
			creates = new Jade();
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
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				// The constructor supplies the name, item and renewability, so only the shared row
				// fields are copied afterwards.
				JadeVein resource = new JadeVein();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
