/*
 * Offers a "need any help?" line with no behaviour of its own. Save support follows the shared
 * pattern: CreateDataRow writes one row per object, and Extract restores only the base reaction
 * state.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskJobHelp : Reaction
    {
        public override string GetDescription()
        {
            return "Need any help?";
        }

        public override ulong CreateDataRow()
        {
            // An object already visited in this save gives back its stored id instead of a new
            // row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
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
                ReactionAskJobHelp reaction = new ReactionAskJobHelp();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
