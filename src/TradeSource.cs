/*
 * Saves and restores a trade source through GameSaveSystem rows. Saving flattens enums to ints and
 * replaces building and town with the ids of their own rows. Loading has two passes: Extract
 * rebuilds the plain fields, then FillReference resolves the saved ids back into objects.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class TradeSource : ISaveable
    {
        public class DataRow : BaseDataRow
        {
            public bool isLocal;
            public float distance;
            public int tag;
            public int buildingType;
            public ulong building;
            public ulong town;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Restores only the plain fields and casts the ints back to enums. Building and town
            /// stay empty until FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                return new TradeSource()
                {
                    isLocal = isLocal,
                    distance = distance,
                    tag = (ItemTag) tag,
                    buildingType = (BuildingType) buildingType
                };
            }
        }

        public bool isLocal;
        public float distance;
        public ItemTag tag;

        public BuildingType buildingType;
        public Building building;
        public Town town;

        public virtual ulong CreateDataRow()
        {
            // An object already written during this save returns its existing row id, so it is not
            // written twice.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            // The row is saved before its fields are set and before the nested building and town
            // rows are created.
            GameSaveSystem.SaveRow(row, this);

            row.isLocal = isLocal;
            row.distance = distance;
            row.tag = (int) tag;
            row.buildingType = (int) buildingType;
            // A null building or town is stored as id 0.
            row.building = (ulong?) building?.CreateDataRow() ?? 0;
            row.town = (ulong?) town?.CreateDataRow() ?? 0;

            return row.id;
        }

        /// <summary>
        /// Runs after Extract and looks up the building and town by their saved ids. An id that
        /// resolves to another type gives null, because of the as casts.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dataRow = row as DataRow;

            building = GameSaveSystem.GetById(dataRow.building) as Building;
            town = GameSaveSystem.GetById(dataRow.town) as Town;
        }
    }

    public class TradeSourceBlock
    {
        public bool allowExpiration;
    }
}
