/*
 * Defines the basic lockpick item. The constructor fixes its texts, break chance, value and id.
 * The save path turns it into a DataRow and back: CreateDataRow writes a row the first time the
 * item is reached, and DataRow.Extract rebuilds a default Lockpick that SetBaseItem then fills
 * from the saved item fields. SturdyLockpick derives from both the item and its row.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class Lockpick : Gear
    {
        public int bonusLockpickingSkill; //How many skill points does this item add or subtract from lockpicking?
        /// <summary>
        /// Returns the id already recorded in visitedObjects when this item was reached earlier in
        /// the same save, so one item yields one row id however many references lead to it.
        /// </summary>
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

        public Lockpick() : base()
        {
            itemSpecificText = "Allows an attempt to open a lock.";
            name = "Lockpick";
            breakChance = 50;
            baseValue = 50;
            id = "ITEMLOCKPICKS";
            helpText = "An assortment of fine small metal picks. Just the right size for locks.";
            flavorText = "“It's simple, Sibern. Even a child can pick a lock. And remember: it's only stealing if you get caught.” - Dulf, 'Simple Sibern'";
        }

        /// <summary>
        /// Returns this type's own fixed key; each subclass here overrides it with a key of its
        /// own.
        /// </summary>
        override protected string GetDesignDataName()
        {
            return "Lockpick";
        }

        /// <summary>
        /// The new modifier hides the inherited DataRow so each item type can declare its own row
        /// class under the same name.
        /// </summary>
        new public class DataRow : Item.ItemDataRow
        {
            /// <summary>
            /// Each row takes a fresh id from GameSaveSystem and stores its class's full type name
            /// as rowType.
            /// </summary>
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Lockpick.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Lockpick lockpick = new Lockpick();
                this.SetBaseItem(lockpick);
                return lockpick;
            }
        }

    }
}
