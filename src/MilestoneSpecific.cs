/*
 * Base for milestones that happen once, on a single stored date. An occurrence is produced only
 * when that date falls inside the queried window. After processing, the milestone removes itself
 * from its source so that later windows no longer see it. Its row stores the date as an id, which
 * FillReference resolves.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public abstract class MilestoneSpecific : Milestone
    {
        protected WorldDate date;

        public override List<Occurrence> GetOccurrences(WorldDate start, WorldDate end)
        {
            if (date.Between(start, end))
            {
                // The window start is passed along with the date so the occurrences are built
                // relative to the queried range.
                return CreateOccurrences(date, start);
            }
            else
            {
                // Outside the window, an empty list is returned, never null.
                return new List<Occurrence>();
            }
        }

        protected override void OnFinishedProcessing(Occurrence occurrence, ISimulatable source, WorldDate finishedDate)
        {
            // Removing the milestone here is what keeps a one-off milestone from firing again on
            // the next simulation pass.
            source.RemoveMilestone(this);
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            MilestoneSpecificDataRow dataRow = row as MilestoneSpecificDataRow;
            date = GameSaveSystem.GetById(dataRow.date) as WorldDate;
        }

        public abstract class MilestoneSpecificDataRow : BaseDataRow
        {
            public ulong date;

            public virtual void SetMilestoneSpecificRow(MilestoneSpecific milestone)
            {
                // A null date is saved as id 0.
                date = milestone.date?.CreateDataRow() ?? 0;
            }
        }
    }
}
