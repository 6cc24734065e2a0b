/*
 * Defines a Food item that gets a generic skill buff in Init and saves itself as one row:
 * CreateDataRow reuses the id already recorded for this object, and the nested DataRow's Extract
 * builds a new instance on load.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodYellowNoodleSoup : Food
	{
	    public override void Init()
	    {
	        // Same call as the seed bread, but with 4f where it passes 2f.
	        buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 4f, Stat.Earth, true);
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
				FoodYellowNoodleSoup foodstuff = new FoodYellowNoodleSoup();
				SetBaseItem(foodstuff);
				return foodstuff;
			}
		}
	}
}
