/*
 * Offers an "ask a secret" option with a fixed label and no added behaviour. It saves and loads
 * through its DataRow like the other reactions, restoring only base reaction state.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskSecret : Reaction
    {
        public override string GetDescription()
        {
            return string.Format("Ask Secret");
        }

        public override ulong CreateDataRow()
        {
            // If this object was already written in the current save, its existing id is returned.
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
                ReactionAskSecret reaction = new ReactionAskSecret();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
