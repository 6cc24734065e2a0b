/*
 * Visuals for one map cell: a room background, one north-south and one east-west door sprite, a
 * mark icon, a player marker and an optional debug label. Each sprite is loaded from Resources by
 * path. DungeonMinimap calls these setters once per cell, and the isMainMap flag picks between the
 * full-size and mini door sprite sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;
using Defiance;
using System.Linq;

namespace Archmage
{
    public class DungeonMinimapElementScript : MonoBehaviour
    {
        public SpriteRenderer roomSprite;
        public SpriteRenderer northSouthDoor;
        public SpriteRenderer eastWestDoor;
        public SpriteRenderer interestingPoint;
        public SpriteRenderer PlayerLocation;

        public TextMeshPro debugInfo;

        /// <summary>
        /// Marks missing from this table, such as Empty, hide the icon in MarkRoom.
        /// </summary>
        private Dictionary<MarkType, string> markSprites = new Dictionary<MarkType, string>()
        {
            {MarkType.Entrance, "Textures/Adventure/Map/Icons/stairwayUp" },
            {MarkType.Exit, "Textures/Adventure/Map/Icons/stairwayDown" },
            {MarkType.EntranceMiniMap, "Textures/Adventure/Map/Icons/stairsupMini" },
            {MarkType.ExitMiniMap, "Textures/Adventure/Map/Icons/stairsdownMini"},
            {MarkType.Player, "Textures/Adventure/Map/Icons/character" },
            {MarkType.Monster, "Textures/Adventure/Map/Icons/monster" },
            {MarkType.Key,  "Textures/Adventure/Map/Icons/key"},
            {MarkType.Lever,  "Textures/Adventure/Map/Icons/lever" },
            {MarkType.Trap,   "Textures/Adventure/Map/Icons/trap" },
            {MarkType.Treasure, "Textures/Adventure/Map/Icons/purse"},
            {MarkType.Water, "Textures/Adventure/Map/Icons/water"},
            {MarkType.Drain, "Textures/Adventure/Map/Icons/drain" },

            {MarkType.BedRoom, "Textures/Adventure/Map/Icons/BedRoom" },
            {MarkType.Shield, "Textures/Adventure/Map/Icons/Shield" },
            {MarkType.DiningRoom, "Textures/Adventure/Map/Icons/DiningRoom" },
            {MarkType.Mug, "Textures/Adventure/Map/Icons/Mug" },
            {MarkType.Shrine, "Textures/Adventure/Map/Icons/ShrineIcon" },
            {MarkType.GraduationHat, "Textures/Adventure/Map/Icons/GraduationHat" }
        };

        /// <summary>
        /// Door sprites for the main map.
        /// </summary>
        private Dictionary<DoorType, string> doorSprites = new Dictionary<DoorType, string>()
        {
            { DoorType.NorthSouthDoorUnlocked, "Textures/Adventure/Map/NewMinimap/DoorNSUnlocked" },
            { DoorType.NorthSouthDoorLocked, "Textures/Adventure/Map/NewMinimap/DoorNSLocked" },
            { DoorType.EastWestDoorUnlocked, "Textures/Adventure/Map/NewMinimap/DoorEWUnlocked" },
            { DoorType.EastWestDoorLocked, "Textures/Adventure/Map/NewMinimap/DoorEWLocked" },
        };

        /// <summary>
        /// Door sprites for the small map, keyed the same way as doorSprites.
        /// </summary>
        private Dictionary<DoorType, string> miniDoorSprites = new Dictionary<DoorType, string>()
        {
            { DoorType.NorthSouthDoorUnlocked, "Textures/Adventure/Map/NewMinimap/MiniDoorNSUnlocked" },
            { DoorType.NorthSouthDoorLocked, "Textures/Adventure/Map/NewMinimap/MiniDoorNSLocked" },
            { DoorType.EastWestDoorUnlocked, "Textures/Adventure/Map/NewMinimap/MiniDoorEWUnlocked" },
            { DoorType.EastWestDoorLocked, "Textures/Adventure/Map/NewMinimap/MiniDoorEWLocked" },
        };

        /// <summary>
        /// Sixteen backgrounds; the chosen index is stored on the card by DungeonMinimap.
        /// </summary>
        private List<string> roomSprites = new List<string>() {
            "Textures/Adventure/Map/NewMinimap/room0",
            "Textures/Adventure/Map/NewMinimap/room1",
            "Textures/Adventure/Map/NewMinimap/room2",
            "Textures/Adventure/Map/NewMinimap/room3",
            "Textures/Adventure/Map/NewMinimap/room4",
            "Textures/Adventure/Map/NewMinimap/room5",
            "Textures/Adventure/Map/NewMinimap/room6",
            "Textures/Adventure/Map/NewMinimap/room7",
            "Textures/Adventure/Map/NewMinimap/room8",
            "Textures/Adventure/Map/NewMinimap/room9",
            "Textures/Adventure/Map/NewMinimap/room10",
            "Textures/Adventure/Map/NewMinimap/room11",
            "Textures/Adventure/Map/NewMinimap/room12",
            "Textures/Adventure/Map/NewMinimap/room13",
            "Textures/Adventure/Map/NewMinimap/room14",
            "Textures/Adventure/Map/NewMinimap/room15",
        };

        public int GetRandomRoomIndex(System.Random random)
        {
            // The upper bound passed is Count - 1, which is 15 for the sixteen paths.
            return utility.Random(random, (roomSprites.Count - 1));
        }

        /// <summary>
        /// An out-of-range index, including the -1 "unset" value, falls back to room0.
        /// </summary>
        public void SetRoomSprite(int index)
        {
            if (index >= 0 && index < roomSprites.Count)
            {
                roomSprite.sprite = Resources.Load<Sprite>(roomSprites[index]);
            }
            else
            {
                roomSprite.sprite = Resources.Load<Sprite>(roomSprites[0]);
            }
        }

        public void LockDoor(WallFacing direction, bool isMainMap)
        {
            SetDoorsLockStatus(direction, true, isMainMap);
        }

        public void UnlockDoor(WallFacing direction, bool isMainMap)
        {
            SetDoorsLockStatus(direction, false, isMainMap);
        }

        private void SetDoorsLockStatus(WallFacing direction, bool isDoorLocked, bool isMainMap)
        {
            // A copy of whichever set isMainMap selects; it is only read from here.
            Dictionary<DoorType, string> spriteType = new Dictionary<DoorType, string>(isMainMap ? doorSprites : miniDoorSprites);

            // Only North and East set sprites, one per axis. South, West and any other facing fall
            // to default and change nothing.
            switch (direction)
            {
                case WallFacing.North:
                    northSouthDoor.sprite = isDoorLocked ? Resources.Load<Sprite>(spriteType[DoorType.NorthSouthDoorLocked]) : Resources.Load<Sprite>(spriteType[DoorType.NorthSouthDoorUnlocked]);
                    northSouthDoor.enabled = true;
                    break;
                case WallFacing.East:
                    eastWestDoor.sprite = isDoorLocked ? Resources.Load<Sprite>(spriteType[DoorType.EastWestDoorLocked]) : Resources.Load<Sprite>(spriteType[DoorType.EastWestDoorUnlocked]);
                    eastWestDoor.enabled = true;
                    break;
                default:
                    break;
            }
        }

        public void MarkRoom(MarkType mark)
        {
            // Empty and any mark without a path hide the icon instead of showing a stale sprite.
            if (mark == MarkType.Empty || !markSprites.ContainsKey(mark))
            {
                interestingPoint.enabled = false;
                return;
            }

            Sprite markSprite = Resources.Load<Sprite>(markSprites[mark]);

            // Resources.Load returns null when no sprite exists at the path. The icon is then
            // hidden and the path is logged.
            if (markSprite == null)
            {
                interestingPoint.enabled = false;
                UnityEngine.Debug.LogError("Couldn't find sprite at: " + markSprites[mark]);
                return;
            }

            interestingPoint.sprite = markSprite;
            interestingPoint.enabled = true;
        }

        public void SetAsPlayerLocation(bool playerIsLit, bool isMainMap)
        {
            // Only enables the marker; nothing in this class disables it again, because each
            // Generate spawns fresh elements.
            PlayerLocation.enabled = true;
        }

        public void UpdateDebugLabel(Card card)
        {
            // Needs DebugMap and an assigned label as well as DevMode, so the DevMode check in the
            // caller alone is not enough.
            if (Constants.DevMode && Constants.DebugMap && debugInfo != null)
            {
                debugInfo.text = card.GetMapDebugInfo();
            }
        }
    }
}
