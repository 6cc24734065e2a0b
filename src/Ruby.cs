/*
 * A Gem named "ruby" with base value 3500 and power 70 that starts unimbued. The save pair writes
 * it through SetBaseGemRow and rebuilds it through SetBaseGem.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Ruby : Gem
    {
        public Ruby() : base()
        {
            baseValue = 3500;
            name = "ruby";

            power = 70;
            imbued = false;
        }

        public override UInt64 CreateDataRow()
        {
            // A repeat visit returns the stored id, so a ruby held in two places is saved once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Ruby.DataRow dataRow = new Ruby.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseGemRow(this);

            return dataRow.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Ruby.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor sets value, name, power and imbued, and SetBaseGem then applies
                // the saved fields.
                Ruby instance = new Ruby();
                this.SetBaseGem(instance);
                return instance;
            }
        }
    }

}
