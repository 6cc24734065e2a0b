/*
 * Egg is a recipe-ingredient Item with a newline-joined description. CreateDataRow is the save
 * half for it and DataRow.Extract is the load half.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Egg : Item
    {
        public Egg() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // A second call for the same Egg within a save returns the stored id and does not
            // write a new row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Egg.DataRow dataRow = new Egg.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // rowType becomes "Archmage.Egg+DataRow", the full name of the nested type, which
                // records which DataRow class the row belongs to.
                rowType = typeof(Egg.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Egg instance = new Egg();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
