/*
 * Starts an attack. If the attacker is inside a building, both characters leave it and are placed
 * in its town. The target then records an Attacked memory with no relationship change. When the
 * player is on either side, the game's attack flow starts against the other character.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionDoAttack : Reaction
    {
        public override string GetDescription()
        {
            return string.Format("Attack");
        }

        public override void OnDo()
        {
            // Only the attacker's location is checked; the target is moved along with them.
            if (character.currentLocation is Building building)
            {
                building.Leave(character);
                building.Leave(target);
                // to ensure the same scene is loaded despite moving away from the character too early.
                character.Visit(building.town, false);
                target.Visit(building.town, false);
            }
            
            target.Interact(MemoryType.Attacked, "Attacked", character, 0);
            if (character == Game.Instance.player || target == Game.Instance.player)
            {
                // Always passes the non-player side: a player attacking an NPC passes the target,
                // and an NPC attacking the player passes the attacker.
                Game.Instance.AttackCharacter(character == Game.Instance.player ? target : character);
            }
        }

        public override string GetLogText()
        {
            return string.Format("{0} attacks {1}.", character.FullName, target.FullName);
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
                var reaction = new ReactionDoAttack();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
        
        public override ulong CreateDataRow()
        {
            // Repeated references during one save reuse the recorded row id.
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
