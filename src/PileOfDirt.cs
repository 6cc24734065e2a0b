/*
 * A dirt pile prop that is sunk partway into the floor and given a random width and height when
 * placed, and saved with only the base feature fields.
 */
using System;
using UnityEngine;

namespace Archmage
{
    public class PileOfDirt : RoomFeatureDungeon
    {
        public PileOfDirt() { }

        public PileOfDirt(string _prefab)
            : base(_prefab, RoomFeatureType.Prop)
        {
            symbol = 'p';
        }

        public override void ModifyPlacement(System.Random random, DungeonRoomModel room)
        {
            // Fit into the floor
            worldTransform.position.y -= Defiance.utility.RandomRangePrecision(random, 0.1f, 0.8f, 100);

            // Add height
            float dirtpileSize = Defiance.utility.RandomRangePrecision(random, 0f, 2f, 100);
            // The same draw widens x and z, so both grow by the same amount.
            worldTransform.scale.x += dirtpileSize;
            // The added height is divided by the new x scale, so wider piles gain less: a 0.6 draw
            // with x scale 2 adds 0.3.
            worldTransform.scale.y += Defiance.utility.RandomRangePrecision(random, 0f, 0.75f, 100) * 1f / worldTransform.scale.x;
            worldTransform.scale.z += dirtpileSize;
        }

        public new class DataRow : RoomFeatureDungeonDataRow
        {
            public float[] OffsetXY;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Rebuilt with the parameterless constructor; SetDungeonRoomFeature restores the
                // saved base fields.
                var extracted = new PileOfDirt();
                SetDungeonRoomFeature(extracted);

                return extracted;
            }
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // object already saved, return reference
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this); // saves the row into the visited objects list
            // Registered before filling; the row then gets the base fields from
            // SetDungeonRoomFeatureRow.
            row.SetDungeonRoomFeatureRow(this);            

            return row.id;
        }
    }
}
