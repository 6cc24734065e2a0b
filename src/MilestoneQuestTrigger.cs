/*
 * Daily milestone that, at its hour and minute, fires a quest trigger with
 * TriggerType.OnTimeReachedAtLocation, but only when the trigger reports that it can execute. The
 * quest and trigger are saved as row ids, and FillReference resolves them after Extract.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{

public class MilestoneQuestTrigger : MilestoneDaily
{
    public Quest quest;
    public QuestTrigger trigger;

    [ForSerializationOnly]
    private MilestoneQuestTrigger() { }

    public MilestoneQuestTrigger(int hour, int minute, Quest quest, QuestTrigger trigger)
    {
        // month and day keep their default of 1, so the daily series is anchored at hour:minute on
        // the first day of the start year.
        this.hour = hour;
        this.minute = minute;
        this.quest = quest;
        this.trigger = trigger;
    }

    protected override void OnProcess(ISimulatable source, WorldDate date)
    {
        if (trigger.CanExecute(quest))
        {
            trigger.Execute(quest, TriggerType.OnTimeReachedAtLocation);
        }
    }

    public override ulong CreateDataRow()
    {
        if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

        var row = new DataRow();

        GameSaveSystem.SaveRow(row, this);

        row.SetMilestoneRecurringRow(this);
        // A missing quest or trigger is stored as id 0.
        row.quest = quest?.CreateDataRow() ?? 0;
        row.trigger = trigger?.CreateDataRow() ?? 0;

        return row.id;
    }

    public override void FillReference(BaseDataRow row)
    {
        base.FillReference(row);
        var dataRow = row as DataRow;
        quest = GameSaveSystem.GetById(dataRow.quest) as Quest;
        trigger = GameSaveSystem.GetById(dataRow.trigger) as QuestTrigger;
    }

    public class DataRow : MilestoneRecurringDataRow
    {
        public ulong quest;
        public ulong trigger;

        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        public override ISaveable Extract()
        {
            var milestone = new MilestoneQuestTrigger();
            SetMilestoneRecurring(milestone);
            return milestone;
        }
    }
}

}
