/*
 * A wall lever that opens its connected door when clicked and then switches to the pulled-down
 * prefab. OnClickInternal springs the trap on a trapped lever, reports a door that is already
 * open, or marks the lever clicked and calls UnlockDoor. UnlockDoor opens the door, posts a random
 * notice, plays a sound and animates every lever on the current level tied to the same door.
 * ForceUnlockDoor runs the same path from outside, and ProcGenTrigger marks the lever pulled
 * without animation during generation.
 */
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class Lever : WallObject
    {
        public bool clicked;

        /// <summary>
        /// Shared door state; a lever without one is not clickable and does nothing on click.
        /// </summary>
        public DoorSharedData connectedDoor;

        /// <summary>
        /// Starts with the raised-lever prefab; TriggerPulledVisualsAndSFX replaces it with the
        /// lowered one.
        /// </summary>
        public Lever() : base("Library/Levers/WallLeverUp", RoomFeatureType.WallProp)
        {
            modifyPlacement = true;
            againstWall = true;
            symbol = 'L';
        }

        // Click Logic

        protected override void OnClickInternal(SceneDungeon sceneDungeon)
        {
            // A trapped lever only springs its trap; the door is left alone.
            if (Trapped)
            {
                sceneDungeon.SpringTrap(this);
            }
            else if (connectedDoor != null)
            {
                // If the door is already open, clicked stays unchanged and only a notice is shown.
                if (connectedDoor.GetDoorState() == DoorStates.Open)
                {
                    Game.Instance.Notice("The lever appears to have already been pulled.");
                }
                else
                {
                    clicked = true;
                    UnlockDoor(sceneDungeon);
                }
            }
        }

        private void UnlockDoor(SceneDungeon sceneDungeon)
        {
            connectedDoor.SetDoorState(DoorStates.Open);

            var messageOptions = new string[3] { "A low rumble echoes in the distance, something has opened.",
                                         "A distant mechanism grinds for a moment then stops. Something has opened.",
                                         "Gears whirl then suddenly stop. In the distance something has opened." };
            string message = Defiance.utility.Choose(messageOptions);
            Game.Instance.Notice(message);
            MasterAudioObjectController.PlaySound("DistantDoorOpening", default(Vector3));

            // Triger visuals and sfx for original lever
            this.TriggerPulledVisualsAndSFX();

            // Search connectedDoor's dungeon room for neighbors
            var connectedLevers = sceneDungeon.dungeon.CurrentDungeonLevel.SelectMany(c => c.dungeonRoomModel.roomFeatures).OfType<Lever>().Where(l => l.connectedDoor == connectedDoor).ToList();

            // Trigger visuals and sfx for neighbors
            foreach (Lever l in connectedLevers)
            {
                // This lever is in the list too, because its own connectedDoor matches, so every
                // lever on the level that shares the door shows the pulled state.
                l.TriggerPulledVisualsAndSFX();
            }
        }

        public void ForceUnlockDoor(SceneDungeon sceneDungeon)
        {
            UnlockDoor(sceneDungeon);
        }

        // Trigger logic

        public virtual void ProcGenTrigger()
        {
            clicked = true;
            // Generation path: marks the lever pulled and swaps the prefab, but plays no sound or
            // animation.
            this.TriggerPulledVisualsAndSFX(false);
        }

        // General Purpose Functions

        public override bool IsClickable()
        {
            // Only levers tied to a door can be clicked.
            return connectedDoor != null;
        }

        // Visual
        public void TriggerPulledVisualsAndSFX(bool playAnimations = true)
        {
            if (playAnimations)
            {
                MasterAudioObjectController.PlaySound("ActionLeverPull", default(Vector3));
                // Only a child Animator named WallLever5_Grip is animated, from the start of the
                // clip; if none is found the sound still plays.
                var anims = gameObject.GetComponentsInChildren<Animator>().Where(c => c.name == "WallLever5_Grip");
                var anim = anims.FirstOrDefault();
                if(anim != null)
                    anim.Play("lever down", 0, 0);
            }

            // The prefab swap happens with or without animation, so a rebuilt lever appears pulled
            // down.
            prefab = "Library/Levers/WallLeverDown";
        }
    }
}
