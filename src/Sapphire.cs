/*
 * A Gem named "sapphire" with base value 1500 and power 60 that starts unimbued. CreateDataRow
 * writes it once per save, and DataRow.Extract rebuilds it with these defaults before applying the
 * saved gem fields.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Sapphire : Gem
    {
        public Sapphire() : base()
        {
            baseValue = 1500;
            name = "sapphire";

            power = 60;
            imbued = false;
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Sapphire.DataRow dataRow = new Sapphire.DataRow();
            // SaveRow receives the row before SetBaseGemRow fills in its Gem fields.
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseGemRow(this);

            return dataRow.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // rowType becomes "Archmage.Sapphire+DataRow".
                rowType = typeof(Sapphire.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Sapphire instance = new Sapphire();
                this.SetBaseGem(instance);
                return instance;
            }
        }
    }

}
