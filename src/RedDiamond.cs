/*
 * A Gem named "red diamond" with base value 10000 and power 200 that starts unimbued.
 * CreateDataRow writes it through the Gem row helpers, and DataRow.Extract rebuilds it.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class RedDiamond : Gem
    {
        public RedDiamond() : base()
        {
            baseValue = 10000;
            name = "red diamond";

            power = 200;
            // Every new RedDiamond starts with imbued false, including the one Extract creates
            // before SetBaseGem runs.
            imbued = false;
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            RedDiamond.DataRow dataRow = new RedDiamond.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseGemRow(this);

            return dataRow.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(RedDiamond.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor's defaults are set first, and SetBaseGem then applies the saved
                // gem fields.
                RedDiamond instance = new RedDiamond();
                this.SetBaseGem(instance);
                return instance;
            }
        }
    }

}
