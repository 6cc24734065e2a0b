/*
 * Brings a non-player character into the player's scene. For anyone but the player it plays a
 * footstep sound and has the player's current location receive the character as a visitor. Doing
 * it for the player does nothing.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class ReactionDoEnter : Reaction
    {
        public override void OnDo()
        {
            if (character == Game.Instance.player)
            {
                return;
            }
            MasterAudioObjectController.PlaySound("HumanFootsteps", default);
            
            // The visit is made at the player's location, not the character's own, so the
            // character appears wherever the player currently is.
            Game.Instance.player.currentLocation.CharacterVisit(utility.random, character, "REACTIONDOENTER", SceneSetup.None, true);
        }

        public override string GetLogText()
        {
            return string.Format("{0} enters.", character.FullName);
        }
    
        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var reaction = new ReactionDoEnter();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
        
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // Returns the existing id when this object was already written in this save.
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
        }
    }
}
