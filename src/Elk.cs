/*
 * An Elk item that grinds into GrindCount pieces of MeatElk. The description and GrindsInto both
 * read that one field, and the save pair writes the Elk out as an Item row.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Elk : Item
    {
        /// <summary>
        /// With 5 the text reads "Can be ground into 5 pieces of Elk meat.", and GrindsInto yields
        /// the same count. The field is readonly, so a loaded Elk also has 5.
        /// </summary>
        readonly int GrindCount = 5;

        public Elk() : base()
        {
            itemSpecificText = string.Format("Can be ground into {0} pieces of Elk meat.", GrindCount);
        }

        public override List<Item> GrindsInto()
        {
            // Each call builds a new list, so a caller can change which items the list holds
            // without affecting the Elk.
            List<Item> returnValue = new List<Item>();

            returnValue.AddMany(new MeatElk(), GrindCount);

            return returnValue;
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Elk.DataRow dataRow = new Elk.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Elk.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Elk instance = new Elk();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
