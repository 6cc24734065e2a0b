/*
 * A decoration shown on a hex map layer, with an optional saved placement offset, that writes
 * itself to and rebuilds itself from a save-system row. CreateDataRow registers a new row and
 * copies the fields into it; DataRow.Extract builds a fresh decoration from those fields.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class LocationDecoration : ISaveable
    {
        public LocationDecorationData decorationData;

        public HexMapLayer layer = HexMapLayer.Decoration;

        /// <summary>
        /// fudgeSet tells whether fudge has been chosen; while false, the next setup draws a new
        /// random offset.
        /// </summary>
        public bool fudgeSet = false;
        public Vector2 fudge = Vector2.zero;

        public virtual ulong CreateDataRow()
        {
            // An object already written during this save returns its existing row id, so it is
            // stored once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var r = new DataRow();
            GameSaveSystem.SaveRow(r, this);

            r.decorationData = this.decorationData;
            r.layer = this.layer;
            r.fudgeSet = this.fudgeSet;
            r.fudge = this.fudge;
            return r.id;
        }

        public class DataRow : BaseDataRow
        {
            public LocationDecorationData decorationData;
            public HexMapLayer layer;
            public bool fudgeSet;
            public Vector2 fudge;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow) + "";
            }

            public override ISaveable Extract()
            {
                var item = new LocationDecoration
                {
                    decorationData = this.decorationData,
                    layer = this.layer,
                    fudgeSet = this.fudgeSet,
                    fudge = this.fudge,
                };

                return item;
            }
        }
    }
}
