/*
 * A storm placed on a map location, with a world position, diameter and timing. Both public
 * constructors share Init, which fixes the location, converts its hex position to a world position
 * and stamps lastMoved and created with the current game time. Duration starts out infinite.
 * Saving writes referenced objects as ids and the position as three floats. Loading first rebuilds
 * plain values in Extract, then resolves references in FillReference.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Storm: ISaveable
    {
        public Location location;
        public Vector3 worldPosition;
        public float diameter;
        public WorldDate lastMoved;
        public WorldDate created;
        public float duration;

        [ForSerializationOnly]
        private Storm()
        {

        }

        public Storm(Location location)
        {
            Init(location);
            // A random diameter between the min and max storm constants; the other constructor
            // takes the diameter directly.
            diameter = utility.RandomRange(Constants.minStormDiameter, Constants.maxStormDiameter);
        }

        public Storm(Location location, float diameter)
        {
            Init(location);
            this.diameter = diameter;
        }

        private void Init(Location location)
        {
            this.location = location;
            worldPosition = (Vector3)Game.Instance.world.HexToWorldPosition(location.Position);
            lastMoved = Game.Instance.Now;
            created = Game.Instance.Now;
            // With an infinite duration, ShouldExpire stays false until a finite duration is
            // assigned.
            duration = float.PositiveInfinity;
        }

        public bool ShouldExpire()
        {
            // Compares the hours elapsed since creation with duration, so a storm with duration 12
            // expires once more than 12 hours have passed.
            return (Game.Instance.Now - created).InPartialHours > duration;
        }

        public virtual ulong CreateDataRow()
        {
            // A storm that was already written returns its existing id, so shared references do
            // not produce duplicate rows.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // Null references are written as id 0.
            row.locationID = location?.CreateDataRow() ?? 0;
            row.lastMovedID = lastMoved?.CreateDataRow() ?? 0;
            row.createdID = created?.CreateDataRow() ?? 0;
            row.diameter = diameter;
            row.duration = duration;
            // The Vector3 is split into three floats for the row and rebuilt in Extract.
            row.worldPositionX = worldPosition.x;
            row.worldPositionY = worldPosition.y;
            row.worldPositionZ = worldPosition.z;
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow newRow = (DataRow)row;

            // Only references are restored here; diameter, duration and position were already set
            // in Extract.
            location = GameSaveSystem.GetById(newRow.locationID) as Location;
            lastMoved = GameSaveSystem.GetById(newRow.lastMovedID) as WorldDate;
            created = GameSaveSystem.GetById(newRow.createdID) as WorldDate;
        }

        public class DataRow : BaseDataRow
        {
            public ulong locationID;
            public ulong lastMovedID;
            public ulong createdID;
            public float diameter;
            public float duration;
            public float worldPositionX;
            public float worldPositionY;
            public float worldPositionZ;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Uses the private constructor, which the nested row can reach. Location and dates
                // stay null until FillReference runs.
                return new Storm()
                {
                    diameter = diameter,
                    duration = duration,
                    worldPosition = new Vector3(worldPositionX, worldPositionY, worldPositionZ)
                };
            }
        }
    }
}
