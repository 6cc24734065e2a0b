/*
 * Schedules milestones that repeat every DaysBetweenOccurrences days from an anchor of month, day,
 * hour and minute in the start date's year. GetOccurrences walks forward from that anchor,
 * skipping dates before start. For each date up to end, it asks CreateOccurrences to fill the span
 * since the previous date, and it keeps only the results inside start..end. The nested data row
 * carries the four anchor fields for the subclasses' save rows.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
public abstract class MilestoneRecurring : Milestone
{
    public abstract class MilestoneRecurringDataRow : BaseDataRow
    {
        public int month;
        public int day;
        public int hour;
        public int minute;

        public virtual void SetMilestoneRecurring(MilestoneRecurring milestone)
        {
            milestone.month = month;
            milestone.day = day;
            milestone.hour = hour;
            milestone.minute = minute;
        }

        public virtual void SetMilestoneRecurringRow(MilestoneRecurring milestone)
        {
            month = milestone.month;
            day = milestone.day;
            hour = milestone.hour;
            minute = milestone.minute;
        }
    }

    protected int month = 1;
    protected int day = 1;
    protected int hour;
    protected int minute;
    public abstract int DaysBetweenOccurrences { get; }

    public override List<Occurrence> GetOccurrences(WorldDate start, WorldDate end)
    {
        var occurrences = new List<Occurrence>();

        // For example, a daily milestone with start on June 10 begins at January 1 of that year
        // and steps one day at a time up to June 10. An annual one anchored in March with the same
        // start steps straight to March of the next year, and yields nothing if that falls after
        // end.
        var next = new WorldDate(start.Year, month, day, hour, minute);
        // Starting last at start means the first span passed to CreateOccurrences runs from start
        // to the first scheduled date.
        var last = start;

        utility.While(() => next <= end, () =>
        {
            if (next < start)
            {
                next.AddDays(DaysBetweenOccurrences);
                return utility.LoopState.Continue;
            }

            occurrences.AddRange(CreateOccurrences(last, next).Where(x => x.date.Between(start, end)).ToList());
            // A separate WorldDate is needed because next keeps being moved in place by AddDays.
            last = new WorldDate(next);
            next.AddDays(DaysBetweenOccurrences);
            return utility.LoopState.Continue;
        }
        );

        return occurrences;
    }
}
}
