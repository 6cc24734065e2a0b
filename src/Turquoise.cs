/*
 * A Gem named "turquoise" with base value 250 and power 30 that starts unimbued. CreateDataRow and
 * DataRow.Extract form its save and load pair through the Gem row helpers.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Turquoise : Gem
    {
        public Turquoise() : base()
        {
            baseValue = 250;
            name = "turquoise";

            power = 30;
            imbued = false;
        }

        public override UInt64 CreateDataRow()
        {
            // A turquoise already in visitedObjects returns its stored id without writing again.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Turquoise.DataRow dataRow = new Turquoise.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseGemRow(this);

            return dataRow.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // The stored rowType is "Archmage.Turquoise+DataRow".
                rowType = typeof(Turquoise.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Turquoise instance = new Turquoise();
                this.SetBaseGem(instance);
                return instance;
            }
        }
    }

}
