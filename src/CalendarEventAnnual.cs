/*
 * Defines calendar events that recur every year. Static factories create the fixed holidays as
 * all-day events in the game's starting year, and NextYearVersion produces the following year's
 * copy of an event. The parameterless constructor picks a random description template except while
 * a save is loading. The nested DataRow saves and restores through the base calendar row.
 */
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class CalendarEventAnnual : CalendarEvent
    {
        public CalendarEventAnnual()
        {
            // During loading the random pick is skipped; the data row sets descriptionTemp right
            // after construction anyway.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // One of seven templates, chosen at random.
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
        /// Sets only the three texts; date, type, holiday and template keep their defaults until
        /// the caller sets them, as the factories below do with object initialisers.
        /// </summary>
        public CalendarEventAnnual(string _title, string _summary, string _description)
        {
            title = _title;
            summary = _summary;
            description = _description;
        }


        /// <summary>
        /// A shallow copy, so location and every other reference are shared with the original. The
        /// date is replaced, and the copy is not yet past, so it passes and renews in its turn.
        /// </summary>
        public CalendarEventAnnual NextYearVersion()
        {
            var newAnnual = (CalendarEventAnnual) MemberwiseClone();
            newAnnual.date = newAnnual.date.GetNextAnnualOccurrence();
            newAnnual.past = newAnnual.pastProcessed = false;
            return newAnnual;
        }

        public static CalendarEventAnnual NewSpringDay()
        {
            // Each factory follows one pattern: title and summary share the holiday's name, the
            // description is empty, and the date is a fixed month and day of the start year, here
            // month 1, day 1.
            return new CalendarEventAnnual("Newspring Day", "Newspring Day", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 1, 1),
                allDayEvent = true,
                holiday = Holiday.NewspringDay
            };
        }

        public static CalendarEventAnnual MidsummerHunt()
        {
            return new CalendarEventAnnual("Midsummer Hunt", "Midsummer Hunt", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 4, 20),
                allDayEvent = true,
                holiday = Holiday.MidsummerHunt
            };
        }

        public static CalendarEventAnnual FreedomFete()
        {
            return new CalendarEventAnnual("Freedom Fete", "Freedom Fete", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 7, 1),
                allDayEvent = true,
                holiday = Holiday.FreedomFete
            };
        }

        public static CalendarEventAnnual HarvestFete()
        {
            return new CalendarEventAnnual("Harvest Hunt", "Harvest Hunt", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 8, 26),
                allDayEvent = true,
                holiday = Holiday.HarvestFete
            };
        }

        public static CalendarEventAnnual LongNight()
        {
            return new CalendarEventAnnual("Long Night", "Long Night", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 10, 20),
                allDayEvent = true,
                holiday = Holiday.LongNight
            };
        }

        public static CalendarEventAnnual LastNight()
        {
            return new CalendarEventAnnual("Last Night", "Last Night", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 12, 30),
                allDayEvent = true,
                holiday = Holiday.LastNight
            };
        }

        public static CalendarEventAnnual WormDay()
        {
            return new CalendarEventAnnual("Worm Day", "Worm Day", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 5, 24),
                allDayEvent = true,
                holiday = Holiday.WormDay
            };
        }

        public static CalendarEventAnnual WaterFestival()
        {
            return new CalendarEventAnnual("Water Festival", "Water Festival", "")
            {
                date = new WorldDate(Game.Instance.StartWorldDate.Year, 9, 5),
                allDayEvent = true,
                holiday = Holiday.WaterFestival
            };
        }

        public override ulong CreateDataRow()
        {
            // An event already written in this save returns its id rather than a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var data = new DataRow();
            GameSaveSystem.SaveRow(data, this);
            // Only the base calendar fields are saved, since annual events add none.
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
                // The parameterless constructor runs here and skips its random template while
                // loading; the row's values then overwrite the fields.
                var calendarEvent = new CalendarEventAnnual();
                SetBaseCalenderEvent(calendarEvent);

                return calendarEvent;
            }
        }
    }
}
