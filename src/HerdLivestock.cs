/*
 * Livestock herd that keeps the Herd range and cooldown and saves through its own nested row type.
 */
namespace Archmage
{
	public class HerdLivestock : Herd
	{
		/// <summary>
		/// Without an explicit base call, the Herd constructor still runs first, so the 10 to 20
		/// range and the yearly cooldown apply.
		/// </summary>
		public HerdLivestock()
		{
			name = "Livestock Herd";
			creates = new Livestock();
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
			public DataRow()
			: base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				HerdLivestock resource = new HerdLivestock();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
