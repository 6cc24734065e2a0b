/*
 * An exclamation that, after the base OnDo, raises the speaking character's wellbeing by 5 each
 * time it is done. It is saved through the usual row pair.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionExclaimHumor : Reaction
    {
        public override void OnDo()
        {
            base.OnDo();
            character.Wellbeing += 5f;
        }

        public override ulong CreateDataRow()
        {
            // A reaction already written in this save returns its existing id instead of creating
            // a second row.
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
                ReactionExclaimHumor reaction = new ReactionExclaimHumor();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
