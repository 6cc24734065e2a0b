/*
 * Potion item with a random title helper and a save row that reuses an id from visitedObjects or
 * builds a new one, and that rebuilds a Potion on Extract.
 */
using Defiance;

namespace Archmage
{
	using Legacy;

	public class Potion : Item
	{
		public static string GenerateTitle(Potion potion)
		{
			// The title is only a random number from utility.RandomRange(0, 100) followed by "
			// Potion", for example "42 Potion".
			return $"{utility.RandomRange(0, 100)} Potion";
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var dataObject = new DataRow();

			GameSaveSystem.SaveRow(dataObject, this);
			dataObject.SetBaseItemRow(item: this);

			return dataObject.id;
		}

		public class DataRow : ItemDataRow
		{
			public DataRow() : base()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Potion();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
