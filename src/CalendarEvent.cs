/*
 * Holds the state and behaviour shared by all calendar entries: display text, a past check that
 * caches its answer, a hook run once an entry has passed, and a nested data row. That row saves
 * the scalar fields and stores the dates and location as ids. Subclasses supply CreateDataRow and
 * Extract. On load, SetBaseCalenderEvent copies the scalar fields, and FillReference looks up the
 * referenced objects afterwards.
 */
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class CalendarEvent : ISaveable
    {
        public string title;
        public string summary;
        public string description;
        public CalendarEventType type;
        public CalendarEventDescriptionTemp descriptionTemp;
        public Holiday holiday;
        public WorldDate date;
        public WorldDate expirationDate;
        public Location location;
        public bool allDayEvent;
        public bool past;
        public bool pastProcessed;
        public bool remove;
        /// <summary>
        /// Designed for nice UI
        /// </summary>
        public virtual string GetDescription()
        {
            // Builds the text line by line: the coloured title, then the date alone for all-day
            // events or date and time otherwise, then the location name when one is set, and the
            // description last.
            var newString = Tag.Color(Calendar.GetColorForType(type), Tag.Title(title));
            if (allDayEvent)
            {
                newString += "\n" + date;
            }
            else
            {
                newString += "\n" + date.GetDateTime();
            }

            if (location != null)
            {
                newString += $"\n{location.name}";
            }

            newString += "\n" + description;

            return newString;
        }


        public virtual bool IsPast()
        {
            // Once an event is found past the answer is cached and the clock is not read again.
            if (past)
            {
                return true;
            }

            if (allDayEvent)
            {
                // All-day events use the day comparison of IsDatePast rather than the exact time.
                past = date.IsDatePast(Game.Instance.Now);
                return past;
            }
            past = Game.Instance.Now >= date;
            return past;
        }

        public virtual void Passed()
        {
            // Marks the event as handled; the temporary and past subclasses also set remove on top
            // of this.
            pastProcessed = true;
        }

        public override string ToString()
        {
            return $"{type} - {title} - {date.GetDateTime()} All Day: {allDayEvent}";
        }

        public virtual ulong CreateDataRow()
        {
            // The base class writes no row and returns 0, the same id used below for a missing
            // reference.
            return 0;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            // Turns saved ids back into objects once rows are loaded; an id that does not resolve
            // to the expected type leaves the field null through the as cast.
            var r = (CalendarEventDataRow) row;
            date = GameSaveSystem.GetById(r.dateID) as WorldDate;
            expirationDate = GameSaveSystem.GetById(r.expirationDateID) as WorldDate;
            location = GameSaveSystem.GetById(r.locationID) as Location; 
            
        }

        public abstract class CalendarEventDataRow : BaseDataRow
        {
            public ulong dateID;
            public ulong expirationDateID;
            public ulong locationID;
            public string title;
            public string summary;
            public string description;
            public bool allDayEvent;
            public bool past;
            public bool pastProcessed;
            public int type;
            public int descriptionTemp;
            public int holiday;
            public virtual void SetBaseCalenderEventDataRow(CalendarEvent calendarEvent)
            {
                // A null date, expiration date or location is saved as id 0.
                dateID = calendarEvent.date?.CreateDataRow() ?? 0;
                expirationDateID = calendarEvent.expirationDate?.CreateDataRow() ?? 0;
                locationID = calendarEvent.location?.CreateDataRow() ?? 0;
                title = calendarEvent.title;
                summary = calendarEvent.summary;
                description = calendarEvent.description;
                type = (int) calendarEvent.type;
                descriptionTemp = (int) calendarEvent.descriptionTemp;
                holiday = (int) calendarEvent.holiday;
                allDayEvent = calendarEvent.allDayEvent;
                past = calendarEvent.past;
                pastProcessed = calendarEvent.pastProcessed;
            }
        
            public virtual void SetBaseCalenderEvent(CalendarEvent calendarEvent)
            {
                calendarEvent.title = title;
                calendarEvent.summary = summary;
                calendarEvent.description = description;
                calendarEvent.type = (CalendarEventType) type;
                calendarEvent.descriptionTemp = (CalendarEventDescriptionTemp) descriptionTemp;
                calendarEvent.holiday = (Holiday) holiday;
                calendarEvent.allDayEvent = allDayEvent;
                calendarEvent.past = past;
                calendarEvent.pastProcessed = pastProcessed;
            }
        }
    }
}
