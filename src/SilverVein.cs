/*
 * Non-renewable silver vein whose single production draws its population from 3 to 8 via
 * RandomRangeWeighted, saved through a nested row type.
 */
namespace Archmage
{
	public class SilverVein : Resource
	{
		public SilverVein() : base()
		{
			name = "Silver Vein";
			creates = new Silver();
			min = 3;
			max = 8;
			isRenewable = false;
		}

		public override ulong CreateDataRow()
		{
			// Returns the recorded id when this vein was already written in the current save.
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
				SilverVein resource = new SilverVein();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
