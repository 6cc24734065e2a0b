/*
 * A Gem named "topaz" with base value 700 and power 45 that starts unimbued. Its DataRow stores it
 * under its own type name and rebuilds it on load.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Topaz : Gem
    {
        public Topaz() : base()
        {
            baseValue = 700;
            name = "topaz";

            power = 45;
            imbued = false;
        }

        public override UInt64 CreateDataRow()
        {
            // A repeat visit returns the earlier id, so the topaz gets only one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Topaz.DataRow dataRow = new Topaz.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseGemRow(this);

            return dataRow.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Topaz.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Topaz instance = new Topaz();
                // The constructor sets the defaults, and SetBaseGem then applies the saved gem
                // fields.
                this.SetBaseGem(instance);
                return instance;
            }
        }
    }

}
