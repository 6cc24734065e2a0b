/*
 * Asks the other character to talk about one interest and names it in the prompt text. Init picks
 * the interest and registers it as a topic tag under the key the description's placeholder uses.
 * Init must therefore run before the description is parsed.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskInterestDetail : Reaction
    {
        public Interest interest;

        public override string GetDescription()
        {
            return GetParsedDialogue("Tell me about [topic.interest.name].");
        }

        public override void Init()
        {
            base.Init();

            // When answering a ReactionTellInterest, its interest is reused; otherwise
            // utility.Choose picks one of the target's liked interests.
            interest = ((reactionTo as ReactionTellInterest)?.interest ?? utility.Choose(target.Interests.GetLikedInterests()));
            
            tagsTopic.Add("interest", payload => interest);
        }

        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this object, so it is written only once per
            // save.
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
                ReactionAskInterestDetail reaction = new ReactionAskInterestDetail();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
