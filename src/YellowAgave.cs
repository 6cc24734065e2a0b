/*
 * YellowAgave is a recipe-ingredient Item whose description joins a fixed line and
 * GetDescriptionDurationOfEffect. Its DataRow writes it out and rebuilds it as a YellowAgave.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class YellowAgave : Item
    {
        public YellowAgave() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // An already visited YellowAgave returns its earlier id, so it is written only once
            // per save.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            YellowAgave.DataRow dataRow = new YellowAgave.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // rowType is set to "Archmage.YellowAgave+DataRow", the full name of the nested
                // type.
                rowType = typeof(YellowAgave.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                YellowAgave instance = new YellowAgave();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
