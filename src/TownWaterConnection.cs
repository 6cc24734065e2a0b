/*
 * Saveable link between a town and a list of locations, written as a DataRow that holds the town's
 * id and the path's ids. It is rebuilt in two steps: Extract returns an empty object, and
 * FillReference then resolves the ids.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class TownWaterConnection: ISaveable
    {
        public Town town;
        public List<Location> path;

        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass returns its recorded id instead of writing a
            // second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new TownWaterConnection.DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.pathID.ToID(this.path);
            // A null town is stored as id 0.
            row.townID = (town?.CreateDataRow()).GetValueOrDefault();
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            var castRow = row as DataRow;
            // A new list replaces any previous path and keeps the saved order.
            path = new List<Location>();
            foreach (ulong id in castRow.pathID)
            {
                path.Add(GameSaveSystem.GetById(id) as Location);
            }

            town = GameSaveSystem.GetById(castRow.townID) as Town;
        }
        
        public class DataRow : BaseDataRow
        {
            public ulong townID;
            public List<ulong> pathID = new List<ulong>();

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
            }

            public override ISaveable Extract()
            {
                return new TownWaterConnection();
            }
        }
    }
}
