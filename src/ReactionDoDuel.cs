/*
 * Starts a duel. Both characters move from a building to its town if the challenger is in one.
 * Each records a Duel memory of the other, and when the player is involved the game's duel flow
 * starts against the opponent.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionDoDuel : Reaction
    {
        public override string GetDescription()
        {
            return string.Format("Duel");
        }

        public override void OnDo()
        {
            // Only the challenger's location is checked; both are then sent to that building's
            // town without leaving it first.
            if (character.currentLocation is Building building)
            {
                // to ensure the same scene is loaded despite moving away from the character too early.
                character.Visit(building.town, false);
                target.Visit(building.town, false);
            }
            character.Interact(MemoryType.Duel, "Duel", target, 0, true);
            target.Interact(MemoryType.Duel, "Duel", character, 0, true);
            if (character == Game.Instance.player || target == Game.Instance.player)
            {
                // Receives whichever side is not the player.
                Game.Instance.DuelCharacter(character == Game.Instance.player ? target : character);
            }
        }

        public override string GetLogText()
        {
            // The log line names the challenger first, then the target.
            return string.Format("{0} duels {1}.", character.FullName, target.FullName);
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
                var reaction = new ReactionDoDuel();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
        
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
        }
    }
}
