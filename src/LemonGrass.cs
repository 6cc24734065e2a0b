/*
 * LemonGrass is a recipe-ingredient Item whose text joins a fixed line and
 * GetDescriptionDurationOfEffect. CreateDataRow and DataRow.Extract form its save and load pair.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class LemonGrass : Item
    {
        public LemonGrass() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            LemonGrass.DataRow dataRow = new LemonGrass.DataRow();
            // The row goes to SaveRow before SetBaseItemRow copies the Item fields into it.
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(LemonGrass.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor supplies the description, and SetBaseItem then applies the saved
                // item fields.
                LemonGrass instance = new LemonGrass();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
