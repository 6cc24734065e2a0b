/*
 * MeatBear is an ItemMeat with no members of its own; its text comes from ItemMeat. Its DataRow
 * exists so that saved bear meat loads back as MeatBear.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatBear : ItemMeat
    {
        public MeatBear() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatBear.DataRow dataRow = new MeatBear.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                // The ItemMeatDataRow constructor has already set id and rowType; these lines
                // replace both with a fresh id and "Archmage.MeatBear+DataRow".
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatBear.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatBear instance = new MeatBear();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
