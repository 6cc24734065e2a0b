/*
 * Handles clicks on one face of a doorway in a dungeon room. The lock, trap and swing state live
 * in a DoorSharedData object that this face registers with. A click goes through a fixed order of
 * checks: an active event card, a trap on a door that isn't open, a door that isn't open, and a
 * flooded current room. Only after all of these does it move through the door. A door is
 * highlighted only when the room behind it has lit torches.
 */
using UnityEngine;
using Newtonsoft.Json;
using Defiance;
using System;

namespace Archmage
{
    public class Door : AutoFillableRF
    {
        public DoorSharedData doorSharedData;
        public SwingOrientations swingOrientation;

        /// <summary>
        /// Leaves doorSharedData unassigned and keeps the Prop type and the 'a' symbol.
        /// </summary>
        public Door()
            : base(utility.NewRandom(), "Library/Doors/Door_SimpleWood1", RoomFeatureType.Prop, 'a') { }

        /// <summary>
        /// Creates new shared data and registers this door as its first face. The type passed to
        /// the base is overwritten with Door straight after.
        /// </summary>
        public Door(string prefab, float northWallOffset = 0f, char symbol = 'D')
            : base(utility.NewRandom("door"), prefab, RoomFeatureType.Prop, symbol)
        {
            System.Random random = utility.NewRandom();
            type = RoomFeatureType.Door;
            canInteractWithInDarkRoom = true;
            doorSharedData = new DoorSharedData(random);
            doorSharedData.SetDoorReference(this);
            // Copies the rolled enum value once, so later changes on the shared data don't reach
            // this field.
            swingOrientation = doorSharedData.swingOrientation;
            this.northWallOffset = northWallOffset;
        }

        protected override void OnClickInternal(SceneDungeon sceneDungeon)
        {
            if (EventCardManager.IsCardActive)
            {
                DLogger.Log("Tried to use door while event card is up.", ProcessTag.RoomUnityRendering);
                return;
            }

            // The trap check runs before the tutorial and lock checks, so a trapped door that
            // isn't open springs its trap and never starts the door encounter. An open door
            // ignores isTrapped.
            if (doorSharedData.GetDoorState() != DoorStates.Open && doorSharedData.isTrapped)
            {
                DLogger.Log("Tried to go through a door, but sprung a trap.", ProcessTag.RoomUnityRendering);
                sceneDungeon.SpringTrap(this);
                return;
            }

            Game.Instance.CheckTutorial(Tutorial.DungeonDoor);

            if (doorSharedData.GetDoorState() != DoorStates.Open)
            {
                Game.Instance.CheckTutorial(Tutorial.LockedDungeonDoor);
                Game.Instance.RunEncounter(new EncounterDoor(this, sceneDungeon));
                DLogger.Log($"Tried to enter a {doorSharedData.GetDoorState()} door.", ProcessTag.RoomUnityRendering);
                return;
            }

            if (sceneDungeon.dungeon.currentCard.roomIsfullyFlooded)
            {
                Game.Instance.RunEncounter(new EncounterLeavingFloodedRoom(this, sceneDungeon));
                DLogger.Log("Tried to enter a door with current room flooded.", ProcessTag.RoomUnityRendering);
                return;
            }


            sceneDungeon.MoveWithInitialCameraTransitions(this, facing);
        }

        public override bool IsClickable()
        {
            return true;
        }

        public override bool ShouldHighlight(Dungeon dungeon)
        {
            if (dungeon == null)
            {
                DLogger.Error(537, $"Could not highlight Door because our dungeon instance is null.");
                return false;
            }

            // Finds the room beyond this door in its facing direction on the current level; that
            // room's torches decide the highlight.
            var adjacentCard = dungeon.GetCardInDirection(dungeon.currentCard, facing, dungeon.currentLevelIndex);
            if (adjacentCard == null)
            {
                DLogger.Error(538, $"Could not highlight {nameof(Door)} because no {"adjacentCard"} was found in direction {facing} on level {dungeon.currentLevelIndex}.");
                return false;
            }

            if (!adjacentCard.GetTorchesAreLit())
            {
                DLogger.Log("Couldn't highlight door because the adjacent room isn't lit", ProcessTag.RoomUnityRendering);
                return false;
            }

            return true;
        }
    }
}
