/*
 * Replaces each scheduled date with a batch of occurrences placed at random dates between the
 * previous scheduled date and this one. Interstitial occurrences run one random InterstitualEvent.
 * Action occurrences offer a random pool of HistActions to source.ChooseAction. Both kinds then
 * process thresholds.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{

public abstract class MilestoneGenerateEvent : MilestoneRecurring
{
    public class OccurrenceInterstitual : Occurrence
    {
        public OccurrenceInterstitual(WorldDate date, Milestone milestone) : base(date, null, milestone)
        {
        }

        public override void OnProcess(ISimulatable source, WorldDate date)
        {
            Simulation.Instance.eventPool.GetEvents<InterstitualEvent>(source).ChooseOne()?.Process(source, date);
            Simulation.ProcessThresholds(source, date);
        }
    }

    public class OccurrenceAction : Occurrence
    {
        public OccurrenceAction(WorldDate date, Milestone milestone) : base(date, null, milestone)
        {
        }

        public override void OnProcess(ISimulatable source, WorldDate date)
        {
            // actionPoolSize is static, so every instance draws pools of the same size, three by
            // default.
            var events = Simulation.Instance.eventPool.GetEvents<HistAction>(source).ChooseMultiple(actionPoolSize);

            // The source chooses using its stat goals; for example, a GreatPerson prefers an
            // action tagged with its goal stat.
            var action = source.ChooseAction(events);
            action?.Process(source, date);
            Simulation.ProcessThresholds(source, date);
        }
    }

    [DesignAttribute]
    private int numOfIntersitualEvents = 3;
    [DesignAttribute]
    private int numOfActionEvents = 1;
    [DesignAttribute]
    private static int actionPoolSize = 3;

    protected virtual System.Random GetRandom()
    {
        return utility.random;
    }

    public override List<Occurrence> CreateOccurrences(WorldDate lastDate, WorldDate nextDate)
    {
        var events = new List<Occurrence>();

        var start = new WorldDate(lastDate);
        var end = new WorldDate(nextDate);
        // Each call picks a date between start and end and then moves start up to it, so the dates
        // come out in order. For a span from lastDate to nextDate, the three interstitial dates
        // come first and the action date comes last, which keeps the list sorted for
        // GetAllOccurrences.
        WorldDate getNextDate()
        {
            var date = WorldDate.PickDateBetween(GetRandom(), start, end);
            start = new WorldDate(date);
            return date;
        }

        for (var i = 0; i < numOfIntersitualEvents; ++i) { events.Add(new OccurrenceInterstitual(getNextDate(), this)); }
        for (var i = 0; i < numOfActionEvents; ++i) { events.Add(new OccurrenceAction(getNextDate(), this)); }

        return events;
    }

    /// <summary>
    /// This can only be reached through a base Occurrence, and CreateOccurrences here creates only
    /// the two overriding kinds.
    /// </summary>
    protected override void OnProcess(ISimulatable source, WorldDate date)
    {
        DLogger.Error(765, $"Tried to perform OnProcess for a MilestoneGenerateEvent which should never happen.", ErrorSeverity.Exception, ProcessTag.Simulation);
    }
}

}
