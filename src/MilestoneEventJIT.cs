/*
 * Event-generating milestone that recurs every WorldDate.daysPerMonth days. It saves only the
 * shared month, day, hour and minute, and on load Extract builds a fresh instance and copies those
 * values back into it.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
public class MilestoneEventJIT : MilestoneGenerateEvent
{
    public override int DaysBetweenOccurrences { get { return WorldDate.daysPerMonth; } }

    public override ulong CreateDataRow()
    {
        // If this milestone was already written during the current save, its existing row id is
        // returned.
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
            var milestone = new MilestoneEventJIT();
            SetMilestoneRecurring(milestone);
            return milestone;
        }
    }
}

}
