/*
 * Defines a climbing kit that, when used, adds a generic Skill buff giving +25 to Climb to the
 * player. Save rows hold only the shared item fields, and loading calls the constructor, which
 * restores the fixed effect and text.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
	public class ClimbingKit : Gear
	{
		public ClimbingKit()
		{
			useEffect = 25;
			// useEffect is 25 here, so the text reads "25 to Climb skill checks" with the number
			// highlighted.
			itemSpecificText = Tag.Highlight(useEffect.ToString()) + " to Climb skill checks.\nConsumed on use.";
		}

		protected override void UseInternal(Random random = null)
		{
			// The buff's amount and stat come from useEffect and Stat.Climb.
			Buff buff = Buff.CreateGenericBuff(BuffType.Skill, 0.5f, this, "Fly", useEffect, Stat.Climb, false);
			buff.source = this;
			Game.Instance.player.AddBuff(buff);
		}

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			return data.id;
		}
        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
				ClimbingKit loadedItem = new ClimbingKit();
				SetBaseItem(loadedItem);
				return loadedItem;
            }
        }
    }
}
