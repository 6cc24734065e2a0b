/*
 * Nuts is a recipe-ingredient Item whose description joins a fixed line and
 * GetDescriptionDurationOfEffect. Its DataRow writes it out and rebuilds it as Nuts.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Nuts : Item
    {
        public Nuts() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // A repeat visit within one save returns the earlier id, so the Nuts are written only
            // once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Nuts.DataRow dataRow = new Nuts.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // The stored rowType is "Archmage.Nuts+DataRow".
                rowType = typeof(Nuts.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Nuts instance = new Nuts();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
