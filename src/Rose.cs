/*
 * Rose is an Item described as a decorative or gift flower, followed by
 * GetDescriptionDurationOfEffect. Its DataRow saves it and rebuilds it as a Rose.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Rose : Item
    {
        public Rose() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A beautiful flower perfect for decoration or gifting.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // A Rose already visited in this save returns its earlier id, and no second row is
            // made.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Rose.DataRow dataRow = new Rose.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // The stored rowType is "Archmage.Rose+DataRow", the full name of the nested type.
                rowType = typeof(Rose.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Rose instance = new Rose();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
