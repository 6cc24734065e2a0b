/*
 * Lights the player's way: using a torch adds a TorchBuff lasting durationOfEffect hours and
 * broadcasts an event. SunrodTorch derives from it with a longer duration. Saving follows the
 * shared row pattern, and Extract rebuilds a default Torch for SetBaseItem to fill.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable]
    public class Torch : Gear
    {
        public Torch() : base()
        {
            durationOfEffect = 12;
            baseValue = 8;
            // Reads "Creates light for 12hrs." at this point; any subclass that changes
            // durationOfEffect must rewrite this text.
            itemSpecificText = String.Format("Creates light for {0}hrs.", this.durationOfEffect);
        }

        override protected void UseInternal(Random random = null)
        {
            // The buff takes the current durationOfEffect, so a SunrodTorch, which inherits this
            // method, lasts its own longer time.
            Buff buff = new TorchBuff(this.durationOfEffect, this);
            buff.source = this;
            Game.Instance.player.AddBuff(buff);
            // Broadcast through Messenger only after the buff has been added to the player.
            Messenger.Broadcast(Archmage.Events.DoTorchAlienFX);
        }

        override protected string GetDesignDataName()
        {
            return "Torch";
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
                rowType = typeof(Torch.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Torch torch = new Torch();
                this.SetBaseItem(torch);
                return torch;
            }
        }
    }
}
