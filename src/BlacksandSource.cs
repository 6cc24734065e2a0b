/*
 * A non-renewable resource named "Black Sand" whose creates field holds a new BlackSand.
 * CreateDataRow writes it through Resource's row helpers, and its DataRow rebuilds it on load.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
    public class BlackSandSource : Resource
    {
        public BlackSandSource() : base()
        {
            name = "Black Sand";
            creates = new BlackSand();
            isRenewable = false;
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            BlackSandSource.DataRow dataRow = new BlackSandSource.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseResourceRow(this);

            return dataRow.id;
        }

        public class DataRow : Resource.ResourceDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // For a nested class typeof(...).ToString() gives
                // "Archmage.BlackSandSource+DataRow", and that string is stored as rowType.
                rowType = typeof(BlackSandSource.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor sets name, creates and isRenewable first; SetBaseResource then
                // applies the saved resource fields to that fresh instance.
                BlackSandSource instance = new BlackSandSource();
                this.SetBaseResource(instance);
                return instance;
            }
        }
    }
}
