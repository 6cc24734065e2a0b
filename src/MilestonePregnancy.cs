/*
 * A one-off milestone due on a given date. When it is processed for a character, that character
 * gives birth on the processing date. The spouse passed in is looked up at processing time, not
 * when the milestone is created. Saving writes only the inherited date, and Extract returns an
 * empty instance whose date is later restored by MilestoneSpecific.FillReference.
 */
using Defiance;
using Defiance.SaveSystem;
namespace Archmage
{
    public class MilestonePregnancy : MilestoneSpecific
    {
        [ForSerializationOnly]
        private MilestonePregnancy()
        {
        }

        public MilestonePregnancy(WorldDate dueDate)
        {
            this.date = dueDate;
        }

        protected override void OnProcess(ISimulatable source, WorldDate date)
        {
            if (source is Character character)
            {
                // The spouse is resolved when the due date is processed, so a change of spouse
                // between creation and the due date affects the result.
                Character spouse = character.Spouse();

                character.GiveBirth(date, spouse);
            }
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetMilestoneSpecificRow(this);
            return dataRow.id;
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
                // The date is not set here. It is restored by the inherited FillReference from the
                // saved date id.
                MilestonePregnancy milestone = new MilestonePregnancy();
                return milestone;
            }
        }
    }
}
