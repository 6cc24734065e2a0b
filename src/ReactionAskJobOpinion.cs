/*
 * Asks the target how they like their job and names that job in the prompt. Init picks the job and
 * registers it as the "job" topic tag that the [topic.job.name] placeholder reads, so Init must
 * run before GetDescription.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionAskJobOpinion : Reaction
    {
        public Job job;

    public override string GetDescription()
        {
            return GetParsedDialogue("How do you like being a [topic.job.name]?");
        }

        public override void Init()
        {
            base.Init();
            var jobTold = (reactionTo as ReactionTellJob);
            // A job named in the ReactionTellJob being answered takes priority; otherwise the
            // target's own job fact is used.
            job = jobTold  != null ? jobTold.job : target.Get<Job>(Facts.job);
            
            tagsTopic.Add("job", payload => job);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // Repeated saves of this object return the same row id.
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
                ReactionAskJobOpinion reaction = new ReactionAskJobOpinion();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
