/*
 * MeatWolf is an ItemMeat with no members of its own. Its DataRow saves it and rebuilds it as
 * MeatWolf on load.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatWolf : ItemMeat
    {
        public MeatWolf() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // A repeat visit returns the earlier id, so a wolf meat shared between holders becomes
            // one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatWolf.DataRow dataRow = new MeatWolf.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // rowType is set to "Archmage.MeatWolf+DataRow", replacing the base row's type
                // name.
                rowType = typeof(MeatWolf.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatWolf instance = new MeatWolf();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
