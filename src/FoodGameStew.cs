/*
 * A food item whose buff raises three skills at once; CreateDataRow saves it at most once per
 * visit, and its nested row rebuilds a FoodGameStew.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodGameStew : Food
    {
		public override void Init()
		{
			// The generic buff starts with 0 for Stat.None, so its values come only from the
			// AddSkill calls below: 1 each to Athletics, Survival and Strength.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 0f, Stat.None);
			buff.AddSkill(Stat.Athletics, 1f);
			buff.AddSkill(Stat.Survival, 1f);
			buff.AddSkill(Stat.Strength, 1f);
		}

		public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // A repeat visit returns the id already recorded for this object.
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new FoodGameStew.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FoodGameStew.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                // Always a new FoodGameStew, handed to SetBaseItem before it is returned.
                var d = new FoodGameStew();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
