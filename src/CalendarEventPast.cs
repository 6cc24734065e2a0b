/*
 * Turns a simulated event's historical record into a calendar entry that starts out already past.
 * The entry stays listed until an expiration date derived from the record's longevity. IsPast
 * checks that expiration instead of the start date, and Passed flags the entry for removal. Its
 * DataRow saves through the base calendar row.
 */
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class CalendarEventPast : CalendarEvent
    {
        /// <summary>
        /// Used only by the data row when loading, which then fills the fields from the saved
        /// values.
        /// </summary>
        [ForSerializationOnly]
        private CalendarEventPast() { }
        
        public CalendarEventPast(SimEvent simEvent)
        {
            descriptionTemp = new[]
            {
                CalendarEventDescriptionTemp.GoblinAttack,
                CalendarEventDescriptionTemp.FamousVisitor,
                CalendarEventDescriptionTemp.Fire,
                CalendarEventDescriptionTemp.Infestation,
                CalendarEventDescriptionTemp.GrandFeast,
                CalendarEventDescriptionTemp.FoodShortage,
                CalendarEventDescriptionTemp.MagicExperimentAmok
            }.Choose();

            var historicalRecord = simEvent.historicalRecord;
            if (historicalRecord == null)
            {
                Defiance.DLogger.Error(44, "Attempted to create a calendar event for a JIT event without a historical record.");
            }
            
            // The title also serves as the summary, and the record's quick summary becomes the
            // description.
            title = historicalRecord.title;
            date = historicalRecord.date;
            expirationDate = GetExpirationDate(historicalRecord);
            summary = historicalRecord.title;
            description = historicalRecord.quickSummary;
            type = CalendarEventType.Other;

            // A Forever record starts with pastProcessed already set, and its expiration gets 0
            // added hours.
            pastProcessed = historicalRecord.longevity == EventLongevity.Forever;

            past = true;
        }

        WorldDate GetExpirationDate(HistoricalRecord record)
        {
            // Longevity becomes hours added to the record's date: ForAYear adds hoursPerYear,
            // while Forever and any other value add 0.
            var date = new WorldDate(record.date);
            var longevity = record.longevity switch
            {
                EventLongevity.ForADecade => WorldDate.hoursPerDecade,
                EventLongevity.ForAYear => WorldDate.hoursPerYear,
                EventLongevity.ForAMonth => WorldDate.hoursPerMonth,
                _ => 0
            };

            date.AddHours(longevity);
            return date;
        }

        public override bool IsPast()
        {
            // Ignores the cached past flag and the start date and re-checks the expiration on
            // every call.
            return Game.Instance.Now >= expirationDate;
        }

        public override void Passed()
        {
            base.Passed();
            // Flags the entry for removal once handled.
            remove = true;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var data = new DataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseCalenderEventDataRow(this);
            return data.id;
        }

        public class DataRow : CalendarEventDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var calendarEvent = new CalendarEventPast();
                SetBaseCalenderEvent(calendarEvent);

                return calendarEvent;
            }
        }
    }
}
