/*
 * Non-renewable metal vein whose single production draws its population from the range 3 to 15 via
 * RandomRangeWeighted, saved through a nested row type.
 */
namespace Archmage
{
	public class MetalVein : Resource
	{
		public MetalVein()
		: base()
		{
			name = "Metal Vein";
			creates = new Metal();
			min = 3;
			max = 15;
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
				// Min and max come back from the constructor rather than from the row.
				MetalVein resource = new MetalVein();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
