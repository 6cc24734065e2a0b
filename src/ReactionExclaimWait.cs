/*
 * An exclamation with no added behaviour, saved through the shared DataRow pattern. CreateDataRow
 * writes once per object, and Extract rebuilds from the base fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionExclaimWait : Reaction
    {
        public override ulong CreateDataRow()
        {
            // Reuses the stored id if this object was already written.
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
                ReactionExclaimWait reaction = new ReactionExclaimWait();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
