/*
 * A food item that sets a Creativity skill buff and saves itself as a nested data row that can be
 * rebuilt into a FoodCheeseToastedNut.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCheeseToastedNut : Food
	{
		public override void Init()
		{
			// Each Init builds a new Skill buff from this food giving 3 to Stat.Creativity under
			// the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 3f, Stat.Creativity);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCheeseToastedNut.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCheeseToastedNut.DataRow).ToString();
			}
			/// <summary>
			/// Always yields a new FoodCheeseToastedNut, handed to SetBaseItem first.
			/// </summary>
			public override ISaveable Extract()
			{
				var d = new FoodCheeseToastedNut();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
