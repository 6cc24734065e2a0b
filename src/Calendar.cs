/*
 * Keeps the list of calendar events and advances them. Process fires each unprocessed event whose
 * date has passed, adds next year's copy of annual ones, and then drops events flagged for
 * removal. Every Add and Remove broadcasts UpdateTimeBar. Static helpers build the common holiday
 * set and map event types to colours, and StartData seeds the opening event. Saving writes the
 * event list as row ids, and loading restores it by reference in a second pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Calendar : ISaveable
	{
		public List<CalendarEvent> events = new List<CalendarEvent>();

		public void Process()
		{
			// Works on a snapshot, because Add inside the loop appends to events, and changing a
			// List while enumerating it throws.
			List<CalendarEvent> processEvents = (from ev in events where ev.pastProcessed == false select ev).ToList();
			foreach (var cEvent in processEvents)
			{
				// Passed runs before the annual copy is added; the copy joins events but not this
				// snapshot, so it waits for a later Process call.
				if (cEvent.IsPast() && cEvent.pastProcessed == false)
				{
					cEvent.Passed();

					// Recreate if it's an annual event.
					CalendarEventAnnual annual = cEvent as CalendarEventAnnual;
					if (annual != null)
					{
						Add(annual.NextYearVersion());
					}
				}
			}

			// Remove events that need to be removed
			List<CalendarEvent> removeEvents = (from ev in events where ev.remove == true select ev).ToList();
			foreach (var cEvent in removeEvents)
			{
				Remove(cEvent);
			}
		}

		public void Add(CalendarEvent ce)
		{
			events.Add(ce);
			Messenger.Broadcast(Events.UpdateTimeBar);
		}

		public void Remove(CalendarEvent ce)
		{
			events.Remove(ce);
			Messenger.Broadcast(Events.UpdateTimeBar);
		}

		public List<CalendarEvent> GetCalendarEventsByDateRange(WorldDate startDate, WorldDate endDate)
		{
			return GetEvents<CalendarEvent>(x => x.date.Between(startDate, endDate));
		}

		#region Helper Functions

		public List<T> GetEvents<T>(Func<T, bool> condition) where T : CalendarEvent
		{
			// OfType skips events that are not of type T, so GetEvents<CalendarEventAnnual>
			// returns only annual events.
			return events.OfType<T>().Where(x => condition(x)).ToList();
		}

		public static string GetColorForType(CalendarEventType type)
		{
			// Types not listed in the switch give an empty string; Economic and Other share the
			// same colour.
			string color = "";
			switch (type)
			{
				case CalendarEventType.Calendar:
					color = Tag.Colors.Grey;
					break;
				case CalendarEventType.Military:
					color = Tag.Colors.RedOrange;
					break;
				case CalendarEventType.Economic:
					color = Tag.Colors.Yellow;
					break;
				case CalendarEventType.Personal:
					color = Tag.Colors.Lime;
					break;
				case CalendarEventType.Political:
					color = Tag.Colors.Purple;
					break;
				case CalendarEventType.Quest:
					color = Tag.Colors.Blue;
					break;
				case CalendarEventType.Other:
					color = Tag.Colors.Yellow;
					break;
			}

			return color;
		}

		#endregion

		#region Static Constructors
		public static Calendar CreateCommonCalendar()
		{
			Calendar calendar = new Calendar();

			// Global holidays
			calendar.Add(CalendarEventAnnual.NewSpringDay());
			calendar.Add(CalendarEventAnnual.MidsummerHunt());
			calendar.Add(CalendarEventAnnual.FreedomFete());
			calendar.Add(CalendarEventAnnual.HarvestFete());
			calendar.Add(CalendarEventAnnual.LongNight());
			calendar.Add(CalendarEventAnnual.LastNight());

			return calendar;
		}

		public static List<CalendarEventAnnual> LocalHolidays()
		{
			return new List<CalendarEventAnnual>()
			{
				CalendarEventAnnual.WaterFestival(),
				CalendarEventAnnual.WormDay()
			};
		}

		#endregion

		public void StartData(Random random)
		{
			string desc;

			CalendarEventType type;
			CalendarEvent eventCalendar = null;
			WorldDate date = null;

			// Calendar
			type = CalendarEventType.Calendar;
			date = Game.Instance.Now;
			// Moves the start date back by a number of days drawn from RandomRange(1, 4).
			date.AddDays(-random.RandomRange(1, 4));

			// A random true or false is passed to the first-name generator.
			string name = WorldGenerator.names.GenerateFirstName(random, random.Choose(true, false));
			string lastName = WorldGenerator.names.GenerateLastName(random);
			desc = "Expelled from mage school by " + name + " " + lastName + ".";
			eventCalendar = new CalendarEventPermanent("Expelled!", date, type, desc, desc);
			this.Add(eventCalendar);

			// Political
			type = CalendarEventType.Political;

			// Quest
			type = CalendarEventType.Quest;
		}

		public virtual ulong CreateDataRow()
		{
			// A calendar already saved in this pass returns its existing row id, so a shared
			// reference produces only one row.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);

			// Stores the events as a list of row ids rather than as nested data.
			row.eventsID.ToID(events);

			return row.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			DataRow dataRow = row as DataRow;

			// Second pass: once every row exists, the saved ids are turned back into event
			// objects.
			events.ToReferencedObject(dataRow.eventsID);
		}


		public class DataRow : BaseDataRow
		{
			public List<ulong> eventsID = new List<ulong>();

			public DataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// Returns an empty Calendar; its events arrive later through FillReference.
				Calendar cal = new Calendar();

				return cal;
			}
		}

	}
}
