/*
 * Upgrades Lockpick. The Lockpick constructor runs first; then this one cuts the break chance from
 * 50 to 25, doubles the value from 50 to 100 and sets 2 lockpicking skill over the base's 0.
 * Saving uses a row derived from Lockpick.DataRow that records its own type name, so loading
 * rebuilds a SturdyLockpick.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class SturdyLockpick : Lockpick
    {
        public SturdyLockpick() : base()
        {
            itemSpecificText = "Allows an attempt to open a lock.";
            name = "Sturdy Lockpick";
            id = "SturdyLockpick";
            icon = "lockpickSturdy";
            breakChance = 25;
            // Lockpick never assigns this field, so the base item keeps the int default of 0.
            bonusLockpickingSkill = 2;
            baseValue = 100;
            helpText = "Masterwork fine small metal picks for springing locks. Increased durability and easier to use.";
        }

        override protected string GetDesignDataName()
        {
            return "SturdyLockpick";
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            SturdyLockpickDataRow dataRow = new SturdyLockpickDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        new public class SturdyLockpickDataRow : Lockpick.DataRow
        {
            public SturdyLockpickDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // This replaces the rowType that the Lockpick.DataRow constructor wrote first.
                rowType = typeof(SturdyLockpickDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                SturdyLockpick sturdyLockpick = new SturdyLockpick();
                this.SetBaseItem(sturdyLockpick);
                return sturdyLockpick;
            }
        }
    }
}
