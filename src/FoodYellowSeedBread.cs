/*
 * Defines a Food item with a generic skill buff set in Init and a nested save row; CreateDataRow
 * returns the stored id when this object was already saved, otherwise it makes, registers and
 * fills a new row.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodYellowSeedBread : Food
	{
	    public override void Init()
	    {
	        // Differs from the noodle soup only by passing 2f rather than 4f.
	        buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Earth, true);
	    }


		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseItemRow(this);
			return dataRow.id;
		}

		public class DataRow : Food.FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				FoodYellowSeedBread foodstuff = new FoodYellowSeedBread();
				SetBaseItem(foodstuff);
				return foodstuff;
			}
		}
	}
}
