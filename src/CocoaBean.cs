/*
 * CocoaBean is an Item whose only data of its own is its description text. The save pair stores it
 * under its own rowType and rebuilds it with the same constructor on load.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class CocoaBean : Item
    {
        public CocoaBean() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // A CocoaBean already visited in this save returns its earlier id, so every reference
            // to it points at one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            CocoaBean.DataRow dataRow = new CocoaBean.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                // The id drawn here is the same id that CreateDataRow returns after SaveRow and
                // SetBaseItemRow.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(CocoaBean.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                CocoaBean instance = new CocoaBean();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
