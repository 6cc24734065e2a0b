/*
 * An auto-fillable prop set against a wall, built from a prefab path through AutoFillableRF's
 * region reading, with a maxWidth that defaults to 1. Its save row derives from
 * AutoFillableRF.DataRow, so the base row constructor sets an id and type name first and this one
 * then overwrites both. Extract rebuilds a Cupboard through its parameterless constructor.
 */
using Defiance;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class Cupboard : AutoFillableRF
    {
        protected float maxWidth;
        Dictionary<string, float> objectWidths = new Dictionary<string, float>();
        List<Transform> options = new List<Transform>();

        public Cupboard() { }
        /// <summary>
        /// The base constructor receives symbol 'a', and the body then replaces it with 'c'.
        /// </summary>
        public Cupboard(System.Random random, string path, float maxWidth=1) :base(random, path, RoomFeatureType.Prop, 'a')
        {
            type = RoomFeatureType.Prop;
            symbol = 'c';
            againstWall = true;
            this.maxWidth = maxWidth;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            // A CupboardDataRow is used so that loading rebuilds a Cupboard rather than a plain
            // AutoFillableRF.
            var row = new CupboardDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetDungeonRoomFeatureRow(this);
            return row.id;
        }
        public class CupboardDataRow : DataRow
        {
            public CupboardDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(CupboardDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var result = new Cupboard();
                SetDungeonRoomFeature(result);
                return result;
            }
        }
    }
}
