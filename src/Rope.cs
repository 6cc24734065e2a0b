/*
 * Makes the rope grant a temporary Climb bonus when used, with a chance to break on use.
 * UseInternal either marks the rope broken or adds a generic skill buff worth useEffect to the
 * player. Saving and loading use the shared row pattern, with Extract rebuilding a default Rope.
 */
using System;
using Archmage;

namespace Archmage
{
    [Serializable()]
    public class Rope : Gear
    {
        public Rope() : base()
        {
            useEffect = 10; //Adds a climb skill of 10
            itemSpecificText = Tag.Highlight(useEffect.ToString()) + " to Climb skill checks.\nCan bind a prisoner of up to 5 strength.";
        }

        override protected void UseInternal(Random random = null)
        {
            // On a roll of 1 the rope is marked broken and the method returns before any buff is
            // made, so that use gives no bonus.
            if (Defiance.utility.d10() == 1)//Balance: 1 in 10 chance a rope breaks
            {
                broken = true;
                return;
            }
            // The buff carries useEffect, 10, as its Climb amount, and its source is then set to
            // this rope.
            Buff buff = Buff.CreateGenericBuff(BuffType.Skill, 0.5f, this, "Fly", useEffect, Stat.Climb);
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
                rowType = typeof(Rope.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Rope rope = new Rope();
                this.SetBaseItem(rope);
                return rope;
            }
        }
    }
}
