/*
 * Bacon adds nothing to ItemMeat but its own save row, so a saved Bacon is rebuilt as a Bacon
 * rather than as plain meat.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Bacon : ItemMeat
    {
        public Bacon() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // An object already in visitedObjects gets its earlier id back and no second row is
            // made, so a Bacon reached twice in one save is written once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Bacon.DataRow dataRow = new Bacon.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Bacon.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Bacon instance = new Bacon();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
