/*
 * Defines calendar events that are dropped once passed: Passed adds the remove flag to the base
 * processing. A new instance gets a random description template unless a save is loading. Its
 * DataRow saves and restores through the base calendar row.
 */
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class CalendarEventTemporary : CalendarEvent
    {
        public CalendarEventTemporary()
        {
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

        public override void Passed()
        {
            base.Passed();
            // Set after the base call, so the event ends both processed and flagged for removal.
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
                // Created through the constructor above, which skips the random template during
                // loading before the row's values are copied in.
                var calendarEvent = new CalendarEventTemporary();
                SetBaseCalenderEvent(calendarEvent);

                return calendarEvent;
            }
        }
    }
}
