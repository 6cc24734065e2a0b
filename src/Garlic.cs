/*
 * Garlic is a recipe-ingredient Item whose text joins a fixed line and
 * GetDescriptionDurationOfEffect. CreateDataRow writes it once per save and DataRow.Extract
 * rebuilds it.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Garlic : Item
    {
        public Garlic() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // A repeated visit returns the earlier id, so a Garlic held in two places ends up as
            // one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Garlic.DataRow dataRow = new Garlic.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // Storing "Archmage.Garlic+DataRow" here is what ties the row to this DataRow
                // class.
                rowType = typeof(Garlic.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Garlic instance = new Garlic();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
