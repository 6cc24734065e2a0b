/*
 * MeatScorpion is an ItemMeat that adds nothing but a DataRow, so its text comes from ItemMeat and
 * its own row type lets it come back as MeatScorpion on load.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatScorpion : ItemMeat
    {
        public MeatScorpion() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatScorpion.DataRow dataRow = new MeatScorpion.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // The stored rowType is "Archmage.MeatScorpion+DataRow", which replaces the value
                // that ItemMeatDataRow wrote first.
                rowType = typeof(MeatScorpion.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor adds nothing to ItemMeat; SetBaseItem then applies the saved
                // item fields.
                MeatScorpion instance = new MeatScorpion();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
