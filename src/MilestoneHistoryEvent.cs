/*
 * Event-generating milestone spaced one generation apart (daysPerYear × yearsPerGeneration days).
 * It draws its random dates from the Random given to its constructor instead of utility.random.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
public class MilestoneHistoryEvent : MilestoneGenerateEvent
{
    private Random random;
    public override int DaysBetweenOccurrences { get { return WorldDate.daysPerYear * WorldGenData.yearsPerGeneration; } }

    public MilestoneHistoryEvent(Random random)
    {
        this.random = random;
    }

    protected override Random GetRandom()
    {
        return random;
    }

    public override ulong CreateDataRow()
    {
        if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

        var row = new DataRow();
        GameSaveSystem.SaveRow(row, this);
        row.SetMilestoneRecurringRow(this);

        return row.id;
    }

    public class DataRow : MilestoneRecurringDataRow
    {
        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        public override ISaveable Extract()
        {
            // The Random is not saved, so after a load the dates come from a new one made by
            // utility.NewRandom.
            var milestone = new MilestoneHistoryEvent(utility.NewRandom());
            SetMilestoneRecurring(milestone);
            return milestone;
        }
    }
}

}
