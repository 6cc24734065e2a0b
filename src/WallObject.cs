/*
 * Places a wall-mounted prop in a dungeon room. Before registering itself, it reserves a copy of
 * its own footprint shifted one cell by facing and marks those cells 'r'. Only if that reservation
 * succeeds is the prop added to the room and given a world position nudged off the wall. Saving
 * goes through the nested row type, which reuses the id of an object already written during the
 * save.
 */
using UnityEngine;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class WallObject : RoomFeatureDungeon
    {
        /// <summary>
        /// World-unit push along the facing axis applied in Place.
        /// </summary>
        protected float wallPropOffset = 0.05f;
        /// <summary>
        /// Used both as the grid y in FinalizeFloorspaceCoordinates and as the lift added to half
        /// the height for world y.
        /// </summary>
        protected float groundOffset = 1.0f;

        public WallObject() : base() { }
        public WallObject(string _prefab, RoomFeatureType _type) : base(_prefab, _type)
        {
            symbol = 'w';
            type = RoomFeatureType.WallProp;
        }

        public override bool Place(System.Random random, DungeonRoomModel room)
        {
            // Reservation runs first; if it fails, the feature is not added and its transform is
            // left untouched.
            bool result = CanPlaceInFrontOf(this, facing, room);
            if (result)
            {
                result = room.AddRoomFeature(random, this, true);
                worldTransform.position.x = room.TranslateX(x);
                // Centers the prop vertically above the offset, e.g. sizey 2 gives 2/2 + 1.0 =
                // 2.0.
                worldTransform.position.y = (sizey / 2.0f) + groundOffset;
                worldTransform.position.z = room.TranslateZ(z);

                // South gets no adjustment. East moves x by 1.05 with the default offset, and
                // North and West shift half a cell along the wall.
                if (facing == WallFacing.North)
                {
                    worldTransform.position.z += wallPropOffset;
                    worldTransform.position.x += 0.5f;
                }
                if (facing == WallFacing.West)
                {
                    worldTransform.position.x -= wallPropOffset;
                    worldTransform.position.z -= 0.5f;
                }
                if (facing == WallFacing.East)
                {
                    worldTransform.position.x += wallPropOffset + 1.0f;
                    worldTransform.position.z -= 0.5f;
                }

                ModifyPlacement(random, room);
            }

            return result;
        }

        public override void FinalizeFloorspaceCoordinates()
        {
            // The guard keeps later calls from overwriting y once it has been set.
            if (!coordinatesFinalized)
            {
                y = groundOffset;
                coordinatesFinalized = true;
            }
        }

        bool CanPlaceInFrontOf(RoomFeatureDungeon roomFeature, WallFacing direction, DungeonRoomModel room)
        {
            // Throwaway copy of the feature's footprint, used only to test and claim the reserved
            // cells.
            WallObject reservedSpace = new WallObject("dummy", RoomFeatureType.WallProp);
            reservedSpace.name = "Reserved Space";
            reservedSpace.type = RoomFeatureType.WallProp;
            reservedSpace.symbol = 'w';
            reservedSpace.x = roomFeature.x;
            reservedSpace.y = roomFeature.y;
            reservedSpace.z = roomFeature.z;
            reservedSpace.sizex = roomFeature.sizex;
            reservedSpace.sizey = roomFeature.sizey;
            reservedSpace.sizez = roomFeature.sizez;
            reservedSpace.Extents = roomFeature.Extents;
            reservedSpace.isPhantom = roomFeature.isPhantom;
            reservedSpace.isPhantomButHonorsReservedSpace = roomFeature.isPhantomButHonorsReservedSpace;
            reservedSpace.isChimney = roomFeature.isChimney;
            reservedSpace.FinalizeFloorspaceCoordinates();

            // The shift is North +z, West +x, East -x; any other facing reserves the unshifted
            // footprint.
            if (direction == WallFacing.North)
            {
                reservedSpace.z += 1;
            }
            if (direction == WallFacing.West)
            {
                reservedSpace.x += 1;
            }
            if (direction == WallFacing.East)
            {
                reservedSpace.x -= 1;
            }
            // Map coordinates use x plus half a cell, e.g. x 3 becomes 3.5.
            reservedSpace.AssignMapCoordinates(new DV3(reservedSpace.x + 0.5f, reservedSpace.y, reservedSpace.z), reservedSpace, room);

            if (room.floorspace.CanPlace(reservedSpace, out string reasons, true))
            {
                // The int casts truncate the coordinates. The argument order is x, z, y, followed
                // by the sizes in the same order.
                room.FillSpace((int)reservedSpace.x, (int)reservedSpace.z, (int)reservedSpace.y, reservedSpace.sizex, reservedSpace.sizez, reservedSpace.sizey, 'r', true);
                return true;
            }

            return false;
        }

        public override void ModifyPlacement(System.Random random, DungeonRoomModel room)
        {
            room.FudgeRotationZ(random, this);
        }

        public override ulong CreateDataRow()
        {
            // Returning the cached id keeps one object from producing several rows in a single
            // save.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            WallDataRow row = new WallDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetDungeonRoomFeatureRow(this);
            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
        }

        public class WallDataRow : RoomFeatureDungeonDataRow
        {
            public WallDataRow() : base()
            {
                // Each new row takes a fresh id when it is constructed.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(WallDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The parameterless constructor skips the symbol and type assignments; the
                // restored state comes from SetDungeonRoomFeature.
                WallObject dr = new WallObject();
                SetDungeonRoomFeature(dr);
                return dr;
            }

        }
    }
}
