/*
 * A milestone that recurs every year on a character's birth month and day. When it is processed
 * for a character source, it calls that character's birthday handler. It saves through a nested
 * row that holds only the recurring month and day data, written and read by the base helpers.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class MilestoneBirthday : MilestoneAnnual
    {
        [ForSerializationOnly]
        private MilestoneBirthday()
        {
        }

        public MilestoneBirthday(Character character)
        {
            // Only the month and day of the birth fact are kept, so the milestone matches the same
            // day every year, whatever the birth year.
            WorldDate birthDate = character.Get<WorldDate>(Facts.birth);
            this.month = birthDate.Month;
            this.day = birthDate.Day;
        }

        protected override void OnProcess(ISimulatable source, WorldDate date)
        {
            if (source is Character character)
            {
                character.OnBirthday(date);
            }
        }

        public override ulong CreateDataRow()
        {
            // An object already in visitedObjects returns its stored id instead of writing a
            // second row for the same milestone.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetMilestoneRecurringRow(this);

            return dataRow.id;
        }

        public class DataRow : MilestoneRecurringDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MilestoneBirthday milestone = new MilestoneBirthday();
                // Extract uses the serialization-only constructor, so the month and day come back
                // only through SetMilestoneRecurring.
                SetMilestoneRecurring(milestone);
                return milestone;
            }
        }
    }
}
