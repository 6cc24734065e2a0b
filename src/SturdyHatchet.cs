/*
 * Defines an upgraded Hatchet. After the Hatchet constructor runs, this one replaces the value,
 * break chance, name, id, icon and help text. Its row class derives from Hatchet.HatchetDataRow
 * and records its own type name, so a saved sturdy hatchet loads back as a SturdyHatchet.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class SturdyHatchet : Hatchet
    {
        public SturdyHatchet() : base()
        {
            baseValue = 110;
            breakChance = 0;
            name = "Sturdy Hatchet";
            id = "SturdyHatchet";
            icon = "hatchetSturdy";
            helpText = "A masterwork tool for harvesting wood. It has reduced harvest time and chance of breaking.";
        }

        /// <summary>
        /// Returns its own key, so the sturdy hatchet does not reuse the Hatchet's.
        /// </summary>
        override protected string GetDesignDataName()
        {
            return "SturdyHatchet";
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            SturdyHatchetDataRow dataRow = new SturdyHatchetDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        new public class SturdyHatchetDataRow : Hatchet.HatchetDataRow
        {
            public SturdyHatchetDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(SturdyHatchetDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                SturdyHatchet sturdyHatchet = new SturdyHatchet();
                this.SetBaseItem(sturdyHatchet);
                return sturdyHatchet;
            }
        }
    }
}
