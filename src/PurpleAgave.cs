/*
 * PurpleAgave is a recipe-ingredient Item with a newline-joined description. CreateDataRow and
 * DataRow.Extract store it under its own type name and rebuild it from that row.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class PurpleAgave : Item
    {
        public PurpleAgave() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // An already visited PurpleAgave returns its stored id, so each object gets one row
            // per save.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            PurpleAgave.DataRow dataRow = new PurpleAgave.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(PurpleAgave.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor rebuilds the description, and SetBaseItem then applies the saved
                // item fields to the new instance.
                PurpleAgave instance = new PurpleAgave();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
