/*
 * Announces that the character has a gift, adding only a fixed description to the base reaction.
 * The nested DataRow saves and rebuilds it.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionTellHasGift : Reaction
    {
        public override string GetDescription()
        {
            return $"I have something for you!";
        }

        public override ulong CreateDataRow()
        {
            // An already-saved reaction reuses its recorded id, so only one row is written.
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
                // Tags the row with Archmage.ReactionTellHasGift+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellHasGift();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
