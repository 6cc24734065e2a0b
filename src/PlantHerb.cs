/*
 * Herb patch using the Plant range and monthly cooldown, saved through a nested row type.
 */
namespace Archmage
{
	public class PlantHerb : Plant
	{
		public PlantHerb()
		{
			// Without an explicit base call, Plant's constructor still runs first and sets min to
			// 1 and max to 6.
			name = "Herb Patch";
			creates = new Herbs();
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
				PlantHerb resource = new PlantHerb();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
