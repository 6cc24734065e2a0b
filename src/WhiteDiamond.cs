/*
 * A Gem named "white diamond" with base value 5000 and power 80 that starts unimbued. It is
 * written through SetBaseGemRow and rebuilt with these defaults before SetBaseGem runs.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class WhiteDiamond : Gem
    {
        public WhiteDiamond() : base()
        {
            baseValue = 5000;
            name = "white diamond";

            power = 80;
            imbued = false;
        }

        public override UInt64 CreateDataRow()
        {
            // A repeat visit returns the stored id, so a white diamond shared between holders
            // becomes one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            WhiteDiamond.DataRow dataRow = new WhiteDiamond.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseGemRow(this);

            return dataRow.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // The id drawn here is the one that CreateDataRow returns.
                rowType = typeof(WhiteDiamond.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                WhiteDiamond instance = new WhiteDiamond();
                this.SetBaseGem(instance);
                return instance;
            }
        }
    }

}
