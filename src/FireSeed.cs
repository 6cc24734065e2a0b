/*
 * FireSeed is a recipe-ingredient Item whose description is a fixed line plus
 * GetDescriptionDurationOfEffect. Its DataRow saves it and rebuilds it as a FireSeed.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class FireSeed : Item
    {
        public FireSeed() : base()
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

            FireSeed.DataRow dataRow = new FireSeed.DataRow();
            // SaveRow is given the row before SetBaseItemRow fills in its Item fields, and the id
            // returned below is the one the DataRow constructor drew.
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FireSeed.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                FireSeed instance = new FireSeed();
                // The new FireSeed gets its description from the constructor, and SetBaseItem then
                // applies the saved item fields.
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
