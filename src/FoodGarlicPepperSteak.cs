/*
 * A food item that sets a CraftPotion skill buff and saves itself as a nested data row that can be
 * rebuilt into a FoodGarlicPepperSteak.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	// Garlic and Pepper Steak, High Craft Potion
	public class FoodGarlicPepperSteak : Food
	{
		public override void Init()
		{
			// Each Init replaces buff with a Skill buff from this food giving 4 to
			// Stat.CraftPotion under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 4f, Stat.CraftPotion);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				// Already visited: the stored id is returned and no second row is made.
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodGarlicPepperSteak.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodGarlicPepperSteak.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodGarlicPepperSteak();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
