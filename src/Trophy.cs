/*
 * Trophy item tied to a race, whose description names that race in title case. Its save row stores
 * the race as an int, and Extract casts it back after the shared item fields are set.
 */
using Defiance;

namespace Archmage
{
	public class Trophy : Item
	{
		RaceType raceType;

		/// <summary>
		/// Only Extract uses this, to make an empty Trophy that the row then fills in. A nested
		/// class may call a private constructor.
		/// </summary>
		private Trophy()
		{

		}

		public Trophy(RaceType race)
		{
			this.raceType = race;
			itemSpecificText = $"Trophy remains of a {Race.GenerateByType(race).name.ToTitleCase()}";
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
			// The enum is stored as its underlying int, so changing RaceType member values would
			// change how old rows load.
			dataObject.raceType = (int)this.raceType;

			return dataObject.id;
		}

		public class DataRow : ItemDataRow
		{
			public int raceType;

			public DataRow() : base()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Trophy();

				SetBaseItem(baseObject);

				baseObject.raceType = (RaceType)raceType;

				return baseObject;
			}
		}
	}
}
