/*
 * Helps the player flee: using the smokesticks adds a generic Skill buff on the Run stat worth
 * useEffect, 10, which matches the number shown in the description. Saving and loading follow the
 * shared row pattern, and Extract rebuilds a default Smokesticks.
 */
using System;

namespace Archmage
{
    [Serializable()]
    public class Smokesticks : Gear
    {
        public Smokesticks() : base()
        {
            useEffect = 10;
            itemSpecificText = "Creates a smoke cloud\n " + Tag.Highlight(useEffect.ToString()) + " to Run Away attempts.";
        }

        override protected void UseInternal(Random random = null)
        {
            // Same buff shape as Rope's, but on Stat.Run; the source is set to this item after the
            // buff is created.
            Buff buff = Buff.CreateGenericBuff(BuffType.Skill, 0.5f, this, "Light", useEffect, Stat.Run);
            buff.source = this;
            Game.Instance.player.AddBuff(buff);
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        new public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Smokesticks.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Smokesticks hook = new Smokesticks();
                this.SetBaseItem(hook);
                return hook;
            }
        }
    }
}
