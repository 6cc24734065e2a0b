/*
 * A one-off milestone that wraps a SimEvent and fires on the date taken from that event's
 * historical record. Processing runs the event on the source and then runs the simulation
 * thresholds for the same date. Saving stores the event as a row id. Loading takes two steps:
 * Extract returns an empty instance, and FillReference then resolves the date and the event from
 * their ids.
 */
using Defiance;
using Defiance.SaveSystem;
namespace Archmage
{
    public class MilestoneCustomEvent : MilestoneSpecific
    {
        public SimEvent simEvent;

        [ForSerializationOnly]
        private MilestoneCustomEvent()
        {
        }

        public MilestoneCustomEvent(SimEvent simEvent)
        {
            this.simEvent = simEvent;
            // The null-conditional chain leaves date null when the event or its record is missing.
            // In that case only an error is logged, and the milestone is still constructed.
            this.date = simEvent?.historicalRecord?.date;
            if (this.date == null)
            {
                DLogger.Error($"Date required for custom events. None found for: {simEvent}.", ProcessTag.Sim);
            }
        }

        protected override void OnProcess(ISimulatable source, WorldDate date)
        {
            simEvent.Process(source, date);
            // Thresholds are processed only after the wrapped event has been applied for this
            // date.
            Simulation.ProcessThresholds(source, date);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetMilestoneSpecificRow(this);
            // A missing event is written as id 0, in the same way that null references are stored
            // elsewhere in the save rows.
            dataRow.simEvent = simEvent?.CreateDataRow() ?? 0;
            return dataRow.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            // The base call restores the date first. The event reference is resolved here from the
            // saved id.
            base.FillReference(row);
            DataRow dataRow = row as DataRow;
            simEvent = GameSaveSystem.GetById(dataRow.simEvent) as SimEvent;
        }

        public class DataRow : MilestoneSpecificDataRow
        {
            public ulong simEvent;
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // No fields are set here. Both the date and the event are filled in later by
                // FillReference.
                MilestoneCustomEvent milestone = new MilestoneCustomEvent();
                return milestone;
            }
        }
    }
}
