/*
 * A greeting reaction with a fixed description and no effect of its own. CreateDataRow and DataRow
 * carry only the base reaction fields through the save system.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionTellGreet : Reaction
    {
        public override string GetDescription()
        {
            return $"Greet";
        }

        public override ulong CreateDataRow()
        {
            // Returns the id already given to this reaction in the current save instead of writing
            // it again.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseReactionRow(this);
            return row.id;
        }

        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Records Archmage.ReactionTellGreet+DataRow as the row type.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellGreet();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
