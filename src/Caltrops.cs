/*
 * Defines throwable gear that, when used, gives the player a three-turn Skill buff of +10 to Run.
 * The description is built in the constructor from the same useEffect value, so changing the value
 * updates the text too. Save rows carry only the shared item fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Caltrops : Gear
	{
		public Caltrops()
		{
			useEffect = 10;
			// Built once from useEffect, so the text must be rebuilt if useEffect changes after
			// construction.
			itemSpecificText = Tag.GoodBadNumber(useEffect, false, false) + " to " + Tag.Skill(Stat.Run.ToSpacedString()) + " attempts.";
		}

		protected override void UseInternal(Random random = null)
		{
			// The expiration is counted in turns because of DurationType.Turns below.
			float duration = 3;

			Buff buff = new Buff();
			buff.buffType = BuffType.Skill;
			buff.durationType = DurationType.Turns;
			buff.SetExpiration(duration);
			// Setting the source ties the buff to this item instance.
			buff.source = this;
			buff.icon = "";
			buff.name = buff.buffType.ToSpacedString();

			buff.AddSkill(Stat.Run, useEffect);
			buff.maxInstances = 0;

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
				Caltrops loadedItem = new Caltrops();
				SetBaseItem(loadedItem);
				return loadedItem;
            }
        }
    }
}
