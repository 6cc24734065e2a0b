/*
 * Provides the base for scheduled simulation events. Each subclass turns a date range into
 * Occurrences, and each Occurrence holds its own date, a callback and its owning milestone.
 * Process runs the callback, then lets the milestone react through OnFinishedProcessing.
 * GetAllOccurrences merges the lists from many milestones into one list ordered by date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{

public abstract class Milestone : ISaveable
{
    public class Occurrence
    {
        public WorldDate date;
        public Action<ISimulatable, WorldDate> onProcess;
        public Milestone milestone;

        public Occurrence(WorldDate date, Action<ISimulatable, WorldDate> onProcess, Milestone milestone)
        {
            // A new WorldDate is built here, so the in-place AddDays that MilestoneRecurring
            // applies to its running date does not shift this occurrence.
            this.date = new WorldDate(date);
            this.onProcess = onProcess;
            this.milestone = milestone;
        }

        public void Process(ISimulatable source)
        {
            OnProcess(source, date);
            milestone.OnFinishedProcessing(this, source, date);
        }

        public virtual void OnProcess(ISimulatable source, WorldDate date)
        {
            this.onProcess(source, date);
        }
    }

    public abstract List<Occurrence> GetOccurrences(WorldDate start, WorldDate end);

    /// <summary>
    /// By default, each scheduled date becomes one occurrence that calls OnProcess. lastDate is
    /// available for overrides that fill the span before nextDate.
    /// </summary>
    public virtual List<Occurrence> CreateOccurrences(WorldDate lastDate, WorldDate nextDate)
    {
        return new List<Occurrence>()
        {
            new Occurrence(nextDate, OnProcess, this),
        };
    }

    /// <summary>
    /// Performs a k-way merge. Each milestone's list is opened, and empty lists are dropped. Then,
    /// repeatedly, the list whose current item has the earliest date gives up that item and
    /// advances, until every list is used up. For A = [day 1, day 5] and B = [day 3], the result is
    /// 1, 3, 5. The output is fully sorted only when each input list is already in date order.
    /// </summary>
    public static List<Occurrence> GetAllOccurrences(WorldDate start, WorldDate end, List<Milestone> milestones)
    {
        var occurrences = new List<Occurrence>();

        var iterators = milestones.Select(x => (IEnumerator<Occurrence>)x.GetOccurrences(start, end).GetEnumerator()).Where(x => x.MoveNext()).ToList();

        utility.While(() => iterators.Any(), () =>
        {
            // On equal dates the later list's item is taken, because the comparison keeps total
            // only when its date is strictly earlier.
            var zipper = iterators.Aggregate((total, current) => total.Current.date < current.Current.date ? total : current);
            var current = zipper.Current;
            if (!zipper.MoveNext()) { iterators.Remove(zipper); }
            occurrences.Add(current);
        }
        );

        return occurrences;
    }

    protected abstract void OnProcess(ISimulatable source, WorldDate date);

    protected virtual void OnFinishedProcessing(Occurrence occurrence, ISimulatable source, WorldDate date) { }

    /// <summary>
    /// By default a milestone produces no save row and returns id 0.
    /// </summary>
    public virtual ulong CreateDataRow()
    {
        return 0;
    }

    public virtual void FillReference(BaseDataRow row)
    {
    }
}

}
