/*
 * SnowMoss is a recipe-ingredient Item whose description joins a fixed line and
 * GetDescriptionDurationOfEffect. Its DataRow lets the save system write it out and rebuild it.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class SnowMoss : Item
    {
        public SnowMoss() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // If this SnowMoss was already saved in this pass, its stored id is returned instead
            // of a new row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            SnowMoss.DataRow dataRow = new SnowMoss.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(SnowMoss.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor supplies the description, and SetBaseItem then applies the saved
                // item fields.
                SnowMoss instance = new SnowMoss();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
