/*
 * Lets a character bring up one of their liked interests. Init picks the interest and exposes it
 * as the "interest" topic tag. The nested DataRow saves and rebuilds the reaction.
 */
using Defiance;

namespace Archmage
{
    public class ReactionTellInterest : Reaction
    {
        public Interest interest;

        public override void Init()
        {
            base.Init();
            
            // Chosen once, so every later evaluation of the tag returns the same interest.
            interest = character.Interests.GetLikedInterests().Choose();

            tagsTopic.Add("interest", payload => { return interest; });
        }

        public override ulong CreateDataRow()
        {
            // A reaction already saved in this pass gives back its recorded id instead of a new
            // row.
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
                // The full nested type name, Archmage.ReactionTellInterest+DataRow.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellInterest();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
