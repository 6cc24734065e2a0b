/*
 * Holds three lists of material names, for floors, ceilings and walls, that MaterialPalette draws
 * from, and saves them as a row. CreateDataRow writes the lists into a DataRow once per save pass,
 * DataRow.Extract rebuilds a palette from them, and FillReference has nothing to resolve.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RoomPalette : Defiance.SaveSystem.ISaveable
    {
        // Constructors

        public RoomPalette() { }

        public RoomPalette(string description,
            List<string> floorMaterials,
            List<string> ceilingMaterials,
            List<string> wallMaterials)
        {
            // The lists are kept by reference, not copied.
            this.floorMaterials = floorMaterials;
            this.ceilingMaterials = ceilingMaterials;
            this.wallMaterials = wallMaterials;
        }

        // Saved data

        public List<string> floorMaterials;
        public List<string> ceilingMaterials;
        public List<string> wallMaterials;

        // Data Saving

        public class DataRow : Defiance.SaveSystem.BaseDataRow
        {
            public List<string> floorMaterials;
            public List<string> ceilingMaterials;
            public List<string> wallMaterials;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var r = new RoomPalette();
                r.floorMaterials = floorMaterials;
                r.wallMaterials = wallMaterials;
                r.ceilingMaterials = ceilingMaterials;


                return r;
            }
        }
        public virtual ulong CreateDataRow()
        {
            // A palette shared by several room types reaches this check on later calls and returns
            // its first row id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // object already saved, return reference
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this); // saves the row into the visited objects list
            // The row shares the palette's list objects.
            row.floorMaterials = floorMaterials;           
            row.ceilingMaterials = ceilingMaterials;
            row.wallMaterials = wallMaterials;           

            // return reference to object
            return row.id;
        }

        /// <summary>
        /// Does nothing: the row holds no ids of other objects to look up.
        /// </summary>
        public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
        }
    }
}
