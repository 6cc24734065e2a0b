/*
 * Renewable dye source whose Produce can run again after each cooldown, saved and restored through
 * a nested row that carries only the shared Resource fields.
 */
namespace Archmage
{
	public class DyeSource : Resource
	{
		public DyeSource()
		: base()
		{
			name = "Dye Source";
			creates = new Dye();
			isRenewable = true;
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
				// Replaces the id and row type set by the base constructor; rowType becomes
				// "Archmage.DyeSource+DataRow".
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				DyeSource resource = new DyeSource();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
