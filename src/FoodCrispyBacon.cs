/*
 * A food item whose buff raises five skills at once, with save and restore through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCrispyBacon : Food
	{
		public override void Init()
		{
			// The generic buff is built with 0 for Stat.None, so its skill values come only from
			// the AddSkill calls below: 5 each to Storm, Arcane, Earth, Fire and Ice.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 0f, Stat.None);
			buff.AddSkill(Stat.Storm, 5f);
			buff.AddSkill(Stat.Arcane, 5f);
			buff.AddSkill(Stat.Earth, 5f);
			buff.AddSkill(Stat.Fire, 5f);
			buff.AddSkill(Stat.Ice, 5f);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				// A repeat visit returns the id already recorded.
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCrispyBacon.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCrispyBacon.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodCrispyBacon();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
