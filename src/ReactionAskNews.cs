/*
 * Offers a "what's the news?" line with no behaviour of its own. CreateDataRow saves it as one row
 * per object, and DataRow.Extract rebuilds a new reaction from the base fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskNews : Reaction
    {
        public override string GetDescription()
        {
            return "What's the news?";
        }
        
        public override ulong CreateDataRow()
        {
            // A reaction reached twice during a save reuses the id recorded the first time.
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
                ReactionAskNews reaction = new ReactionAskNews();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
