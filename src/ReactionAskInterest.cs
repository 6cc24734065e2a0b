/*
 * Offers an "ask about interests" option with a fixed label and no effect of its own, plus save
 * support. CreateDataRow writes one DataRow per object, and DataRow.Extract rebuilds a fresh
 * reaction from the saved base fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskInterest: Reaction
    {
        public override string GetDescription()
        {
            return string.Format("Ask About Interests");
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
        
        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                // Each row takes a new id from the save system and records its own nested type
                // name as rowType.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ReactionAskInterest reaction = new ReactionAskInterest();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
