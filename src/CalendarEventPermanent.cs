/*
 * Defines calendar events that stay on the calendar after they pass. They keep the base Passed
 * behaviour, which only marks them processed and never sets remove. They are built either with a
 * random description template or from an explicit title, date, type and texts. Their DataRow saves
 * and restores through the base calendar row.
 */
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class CalendarEventPermanent : CalendarEvent
    {
        public CalendarEventPermanent()
        {
            // While loading, the random template is skipped; the saved one is applied by the data
            // row.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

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
        }

        /// <summary>
        /// Sets the date and type as well as the texts; allDayEvent and location stay at their
        /// defaults.
        /// </summary>
        public CalendarEventPermanent(string title, WorldDate date, CalendarEventType type, string summary,
            string description)
        {
            this.title = title;
            this.date = date;
            this.type = type;
            this.summary = summary;
            this.description = description;
        }

        public override ulong CreateDataRow()
        {
            // A repeat visit in one save reuses the existing id.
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
                var calendarEvent = new CalendarEventPermanent();
                SetBaseCalenderEvent(calendarEvent);

                return calendarEvent;
            }
        }
    }
}
