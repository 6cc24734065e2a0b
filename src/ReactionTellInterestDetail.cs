/*
 * Shares details about an interest. When replying to ReactionAskInterestDetail it uses the
 * interest asked about, and otherwise one of the character's liked interests. Init stores the
 * choice and exposes it as the "interest" tag that the description's placeholder names.
 */
using Defiance;

namespace Archmage
{
    public class ReactionTellInterestDetail : Reaction
    {
        public Interest interest;
        
        public override string GetDescription()
        {
            return GetParsedDialogue($"Share Details about [topic.interest.name]");
        }

        public override void Init()
        {
            base.Init();

            // A reply to any other reaction, a null reactionTo, or a question with no interest set
            // all fall back to a liked interest.
            interest = (reactionTo as ReactionAskInterestDetail)?.interest ?? character.Interests.GetLikedInterests().Choose();

            tagsTopic.Add("interest", payload =>
            {
                return interest;
            });
        }

        public override ulong CreateDataRow()
        {
            // Returns the id this reaction already received in the current save, so it is stored
            // once.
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
                // Stores Archmage.ReactionTellInterestDetail+DataRow as the row type.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellInterestDetail();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
