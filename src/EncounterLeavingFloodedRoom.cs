/*
 * Asks the player whether to leave a door closed or open as they walk out of a room, with tooltips
 * on how each choice affects water flowing into the next room. Either choice ends the encounter,
 * stores the door state, then makes a Strength check whose difficulty depends on how the door
 * swings. Success moves the player through the door in its facing direction; failure costs 5
 * stamina and leaves them in place.
 */
using System.Linq;
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class EncounterLeavingFloodedRoom : Encounter
    {
        Door door;
        SceneDungeon sceneDungeon;
        string image;
        public EncounterLeavingFloodedRoom(Door _door, SceneDungeon _sceneDungeon) :base()
        {
            door = _door;
            sceneDungeon = _sceneDungeon;
            // The image comes from the door's shared data.
            image = door.doorSharedData.encounterImage;
        }

        public override bool Setup()
        {
            SetupActionPointSystem(false, false, Stat.None);
            titleText = string.Format("How do you leave the door as you leave this room?");

            SetImage(image);

            return true;
        }

        public override void StartMenu(object payload = null)
        {
            // The swing orientation name is used as a verb, e.g. Pull gives "Pulling open this
            // door".
            text = string.Format("{0}ing open this door also requires strength!", door.swingOrientation);

            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.MenuAdd("Close the door as you leave the room?", CloseToolTip(), CloseDoor, true);
            EncounterMenu.MenuAdd("Leave the door open as you leave the room?", OpenToolTip(), OpenDoor, true);
            EncounterMenu.MenuAdd("Close", EndEncounter);
            UpdateText(text);
        }

        string CloseToolTip()
        {
            return "Closing the door behind you will stop the water from flowing into the next room.";
        }

        string OpenToolTip()
        {
            return "Leaving the door open behind you will set the water flow into the next room.";
        }

        void CloseDoor(object payload = null)
        {
            EndEncounter();
            door.doorSharedData.SetDoorState(DoorStates.Closed);
            TryOpenDoor();
        }

        void OpenDoor(object payload = null)
        {
            EndEncounter();
            door.doorSharedData.SetDoorState(DoorStates.Open);
            TryOpenDoor();
        }

        /// <summary>
        /// Passes the door's facing to sceneDungeon.Move; a facing other than the four compass
        /// values moves nothing.
        /// </summary>
        void Move()
        {
            if (door.facing == WallFacing.West)
            {
                sceneDungeon.Move(WallFacing.West, door);
            }
            else if (door.facing == WallFacing.North)
            {
                sceneDungeon.Move(WallFacing.North, door);
            }
            else if (door.facing == WallFacing.East)
            {
                sceneDungeon.Move(WallFacing.East, door);
            }
            else if (door.facing == WallFacing.South)
            {
                sceneDungeon.Move(WallFacing.South, door);
            }
        }

        void TryOpenDoor()
        {
            //update water points.
            if (sceneDungeon.dungeon.currentCard.roomIsfullyFlooded)
                door.UpdateUnderWaterPoints();
            
            // DC 15 for a Pull door, 5 for any other swing.
            int dc = door.swingOrientation == SwingOrientations.Pull ? 15 : 5;

            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Strength, dc, 0, 0, true);
            if (result.Success)
            {
                Move();
                LoggerEx.Log("You open the door, your strength {0}, required to open {1}", result.skill, dc);
            }
            else
            {
                // A failed check costs 5 stamina and the player stays in the room.
                Game.Instance.player.Stamina -= 5;
                LoggerEx.Log("You are not strong enough to {0} open the door, your strength {1}, required to open {2}", door.swingOrientation, result.skill, dc);
            }
        }
    }
}
