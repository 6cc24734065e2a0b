/*
 * Draws a horizontal timeline of dates and calendar events inside TimeBarTransform, centred on a
 * pivot date. UpdateTimeBar is the single rebuild path. It recomputes the start and end dates from
 * the pivot and timeBarLength, then culls entries that fell out of range or are marked
 * refreshAlways. It then adds season backgrounds, filtered calendar events and date decorations as
 * TimeBarEvent entries. Finally it creates or reuses each entry's icon, places it by its share of
 * the date range, alternates flip direction, spreads info boxes and orders siblings by layer. The
 * timeBarEvents list is the shared state, keyed by name plus date, and Messenger events trigger
 * redraws while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage
{
	public class CalendarUI : MonoBehaviour
	{
		public Transform TimeBarTransform;
		public Calendar currentCalendar;

		/// <summary>
		/// Every icon currently shown; each entry owns its iconObject, which is destroyed when the
		/// entry is removed, and two entries with the same eventName and eventDate count as one.
		/// </summary>
		public List<TimeBarEvent> timeBarEvents = new List<TimeBarEvent>();
		/// <summary>
		/// In this class the start and end dates are recomputed from timebarPivotDate on every
		/// UpdateTimeBar, so values written here directly do not last.
		/// </summary>
		public WorldDate timebarStartDate = new WorldDate();
		public WorldDate timebarEndDate = new WorldDate();
		public WorldDate timebarPivotDate = new WorldDate();
		/// <summary>
		/// Midpoint of the season that last got a background during the current
		/// ShowSeasonsBackgrounds pass; consecutive samples in the same season therefore produce
		/// one background.
		/// </summary>
		private WorldDate lastSeason = new WorldDate();

		/// <summary>
		/// Visible span in days, halved with integer division on each side of the pivot; for a
		/// value of 1 both halves are 0, so start equals end and PositionEvent logs an error.
		/// </summary>
		public int timeBarLength = 1;
		public float TimeBarMoveSpeed = 0.2f;

		public float iconSize = 1f;

		public bool showInfoBox = true;
		public bool showMonthLines = true;
		/// <summary>
		/// Event types whose calendar events are drawn; SetupFilterList fills it with every enum
		/// value, so nothing is hidden by default.
		/// </summary>
		public List<CalendarEventType> filterList = new List<CalendarEventType>();

		void Initialize()
		{
			// Keeps a calendar that was already assigned and falls back to the player's calendar
			// only when none is set.
			if( currentCalendar == null )
			{
				currentCalendar = Game.Instance.player.playerCalendar;
			}
		}

		/// <summary>
		/// Switching calendars resets the pivot to the current game time and clears every icon,
		/// because in-range entries from the old calendar would otherwise survive the normal cull.
		/// </summary>
		public void SetCalendar( Calendar cal )
		{
			currentCalendar = cal;
			SetTimeBarDateRange();
			ResetTimeBarPivotToNow();

			SetupFilterList();

			RefreshRecenterClear();
		}

		void SetupFilterList()
		{
			// Adds only missing values, so repeated calls create no duplicates, but a type removed
			// with RemoveFromFilterList becomes visible again after SetCalendar.
			foreach( CalendarEventType calendarEvent in ( CalendarEventType[] ) Enum.GetValues(typeof(CalendarEventType)))
			{
				if( !filterList.Contains( calendarEvent ) )
				{
					filterList.Add( calendarEvent );
				}
			}
		}

		void Start()
		{
			// Both callbacks wait for the game to load because they read Game.Instance; Initialize
			// is registered first so the calendar is set before the first draw.
			Game.Instance.RunNowOrOnceGameHasLoaded( Initialize );
			Game.Instance.RunNowOrOnceGameHasLoaded( UpdateTimeBar );
		}

		private bool flipper = false;

		void OnEnable()
		{
			// Each listener added here is removed in OnDisable with the same delegate, so a
			// disabled timeline ignores passing time and add or remove requests.
			Messenger<float>.AddListener( Events.PassHours, RefreshAndRecenter );
			Messenger.AddListener( Events.UpdateTimeBar, UpdateTimeBar );
			Messenger<TimeBarEvent>.AddListener( Events.AddTimeBarEvent, AddEventToTimeBar );
			Messenger<TimeBarEvent>.AddListener( Events.RemoveTimeBarEvent, RemoveEventAndUpdate );
		}

		void OnDisable()
		{
			Messenger<float>.RemoveListener( Events.PassHours, RefreshAndRecenter );
			Messenger.RemoveListener( Events.UpdateTimeBar, UpdateTimeBar );
			Messenger<TimeBarEvent>.RemoveListener( Events.AddTimeBarEvent, AddEventToTimeBar );
			Messenger<TimeBarEvent>.RemoveListener( Events.RemoveTimeBarEvent, RemoveEventAndUpdate );
		}

		/// <summary>
		/// Passing hours moves the pivot back to now and redraws without clearing, so icons still
		/// in range are reused.
		/// </summary>
		public void RefreshAndRecenter( float nullTime )
		{
			ResetTimeBarPivotToNow();
			UpdateTimeBar();
		}

		public void RefreshRecenterClear()
		{
			ResetTimeBarPivotToNow();
			ClearAllEventsFromTimebar();
			UpdateTimeBar();
		}

		/// <summary>
		/// Used after filter changes: every icon is dropped so events of a now-hidden type
		/// disappear, while the pivot stays where it was scrolled.
		/// </summary>
		public void ClearAndRefresh()
		{
			ClearAllEventsFromTimebar();
			UpdateTimeBar();
		}

		/// <summary>
		/// The order matters: the range must be set before entries are culled and new ones
		/// gathered, and every entry must exist before positioning, because PositionEvent creates
		/// the icon objects that FlipIcons, PositionInfoBoxes and SortHeirarchy then read.
		/// </summary>
		public virtual void UpdateTimeBar()
		{
			SetTimeBarDateRange();

			ClearOutdatedEventsFromTimebar();

			ShowSeasonsBackgrounds();

			AddCalenderEventsToTimebar();

			CreateHorrizontalLine();
			CreateYearLabel();
			CreateDateIcons();
			CreateNowIcon();

			// Reset so flip alternation starts the same way on every redraw rather than depending
			// on earlier flips.
			flipper = false;
			for( int i = 0; i < timeBarEvents.Count; i++ )
			{
				TimeBarEvent timeBarEvent = timeBarEvents[ i ];
				PositionEvent( timeBarEvent );
			}

			FlipIcons();

			PositionInfoBoxes();

			SortHeirarchy();
		}

		public void CreateNowIcon()
		{
			// Recreated on every redraw: refreshAlways makes ClearOutdatedEventsFromTimebar remove
			// the previous one, so its date and day label follow Game.Instance.Now.
			TimeBarEvent timeBarEvent = new TimeBarEvent( "NOW", "Circle", Game.Instance.Now, Game.Instance.Now.Day.ToString(), 1f, 100 );
			timeBarEvent.fontSize = 177;
			timeBarEvent.refreshAlways = true;
			AddEventToTimeBar( timeBarEvent );
		}

		public void CreateDateIcons()
		{
			// Walks the range one hour at a time; midnight steps get a day label, plus a month
			// line on day 1, and other hours an hour label, so a 30-day range makes 720
			// iterations.
			var iconDate = new WorldDate(timebarStartDate);
			while( iconDate < timebarEndDate )
			{
				var date = new WorldDate( iconDate );

				if( date.Hour == 0 )
				{
					CreateDayIcon( date );

					if( date.Day == 1 && showMonthLines )
					{
						CreateMonthLine( date );
					}
				}
				else
				{
					CreateHourIcon( date );
				}

				iconDate.AddHours(1);
			}
		}

		void CreateHourIcon( WorldDate iconDate )
		{
			// Hour labels appear only for spans under 3 days, and longer spans return at once;
			// with stepper 1 the day test below passes for every hour.
			int stepper = 30;

			if( timeBarLength < 3 )
			{
				stepper = 1;
			}
			else
			{
				return;
			}

			if( iconDate.Day % stepper == 0 )
			{
				TimeBarEvent iconChecker = new TimeBarEvent( "Day", "transparent", iconDate, iconDate.Hour.ToString(), 0.3f, 50 );
				iconChecker.labelHeight = -22f;
				iconChecker.refreshAlways = true;
				iconChecker.fontSize = 190;
				AddEventToTimeBar( iconChecker );
			}
		}

		void CreateDayIcon( WorldDate iconDate )
		{
			// Label density follows the span: under 5 days every day, under 31 every 5th day,
			// under 90 every 10th, otherwise every 30th; for timeBarLength 20, days 5, 10, 15 and
			// so on are labelled.
			int monthModifier = 30;
			if( timeBarLength < 5 )
			{
				monthModifier = 1;

			}
			else if( timeBarLength < 31 )
			{
				monthModifier = 5;
			}
			else if( timeBarLength < 90 )
			{
				monthModifier = 10;
			}
			else
			{
				monthModifier = 30;
			}

			if( iconDate.Day % monthModifier == 0 )
			{
				TimeBarEvent dayIcon = new TimeBarEvent( "Day", "Diamond", iconDate, iconDate.Day.ToString(), 0.35f, 50 );
				dayIcon.labelHeight = -32f;
				dayIcon.refreshAlways = true;
				dayIcon.fontSize = 200;
				AddEventToTimeBar( dayIcon );
			}
		}

		void CreateMonthLine( WorldDate iconDate )
		{
			// Not refreshAlways, so the line stays across redraws until its date leaves the range,
			// and the name and date check in AddEventToTimeBar keeps it from being added twice.
			TimeBarEvent monthIcon = new TimeBarEvent( "Month", "monthstickTall", iconDate, iconDate.MonthName().ToUpper(), 4f, 2 );
			monthIcon.labelHeight = -15f;
			monthIcon.fontSize = 40;
			AddEventToTimeBar( monthIcon );
		}

		void CreateYearLabel()
		{
			// Placed at the timeline centre so the year shown is that of the middle of the visible
			// range; refreshAlways rebuilds it as the centre moves.
			var centerDate = CenterDateOfTimeline();
			TimeBarEvent yearBox = new TimeBarEvent( "YEAR", "transparent", centerDate, centerDate.Year.ToString() + " CA", 3f, 100 );
			yearBox.fontSize = 85;
			yearBox.labelHeight = -50f;
			yearBox.refreshAlways = true;
			AddEventToTimeBar( yearBox );
		}

		void CreateHorrizontalLine()
		{
			TimeBarEvent line = new TimeBarEvent( "HRLine", "hrLine", CenterDateOfTimeline(), "", 1f, 9 );
			line.imageScale = new Vector3( 8, 7, 1 );
			line.refreshAlways = true;
			AddEventToTimeBar( line );
		}

		void ShowSeasonsBackgrounds()
		{
			var iconDate = new WorldDate(timebarStartDate);

			// Reset each pass so the season comparison does not carry over the last season of the
			// previous redraw.
			lastSeason = new WorldDate();

			while( iconDate < timebarEndDate )
			{
				var date = new WorldDate( iconDate );

				if( date.Hour == 0 )
				{
					CreateDayIcon(date);
				}

				CreateSeasonBackground( date );

				// Samples the range every 30 days and then the end date, and
				// CreateSeasonBackground maps each sample to its season midpoint.
				iconDate.AddDays( 30 );
			}

			CreateSeasonBackground( timebarEndDate );
		}

		void CreateSeasonBackground( WorldDate seasonCheckDate )
		{
			// The background spans 110 days (90 plus 20 padding) in window units divided by 100;
			// for example, width 600 and timeBarLength 60 give 10 per day, so the x scale is 10 *
			// 110 / 100 = 11.
			int seasonLength = 90;
			int padding = 20;
			int totalScale = seasonLength + padding;

			WorldDate seasonMidPoint = seasonCheckDate.CurrentSeasonMidDate();

			// Only a change of season adds a background; the name embeds the midpoint date, so the
			// same season on a later redraw matches the existing entry and only has its imageScale
			// refreshed.
			if( lastSeason != seasonMidPoint )
			{
				TimeBarEvent season = new TimeBarEvent( "Season" + seasonMidPoint.ToString(), seasonMidPoint.Season.ToString(), seasonMidPoint, "", 0.4f, 1 );

				season.imageScale = new Vector3( ( WindowDayWidth() * totalScale ) / 100, WindowHeight() / 100, 1 );
				season.hasMask = true;
				// forcePersist keeps seasons out of the first removal pass in
				// ClearOutdatedEventsFromTimebar, so a background survives while its midpoint lies
				// off-screen, and a wider second pass trims it later.
				season.forcePersist = true;

				AddEventToTimeBar( season );
			}

			lastSeason = seasonMidPoint;
		}

		public void AddCalenderEventsToTimebar()
		{
			if( currentCalendar == null )
			{
				return;
			}

			// Only events inside the visible range whose type is in filterList become icons, each
			// coloured by its type.
			List<CalendarEvent> filteredEvents = currentCalendar.GetCalendarEventsByDateRange( timebarStartDate, timebarEndDate );

			foreach( var calendarEvent in filteredEvents )
			{
				if( filterList.Contains( calendarEvent.type ) )
				{
					TimeBarEvent newEvent = new TimeBarEvent( calendarEvent.title, "Event", calendarEvent.date, calendarEvent.summary, calendarEvent.GetDescription(), GetColorFromEventType( calendarEvent.type ) );
					AddEventToTimeBar( newEvent );
				}
			}
		}

		public static UnityEngine.Color GetColorFromEventType( CalendarEventType calendarEventType )
		{
			switch( calendarEventType )
			{
				case CalendarEventType.Calendar:
					return new Color32( 89, 89, 89, 255 );
				case CalendarEventType.Economic:
					return new Color32( 255, 213, 97, 255 );
				case CalendarEventType.Military:
					return new Color32( 255, 112, 96, 255 );
				case CalendarEventType.Personal:
					return new Color32( 129, 173, 111, 255 );
				case CalendarEventType.Quest:
					return new Color32( 84, 165, 200, 255 );
			}

			// Types without a case fall back to white.
			return Color.white;
		}

		public void AddtoFilterList( CalendarEventType calendarEventType )
		{
			if( !filterList.Contains( calendarEventType ) )
			{
				filterList.Add( calendarEventType );
			}

			// Both filter edits end by clearing and rebuilding every icon, even when the list did
			// not change.
			ClearAndRefresh();
		}
		public void RemoveFromFilterList( CalendarEventType calendarEventType )
		{
			if( filterList.Contains( calendarEventType ) )
			{
				filterList.Remove( calendarEventType );
			}

			ClearAndRefresh();
		}


		public virtual void SetTimeBarDateRange()
		{
			timebarStartDate = new WorldDate( timebarPivotDate );
			// -timeBarLength / 2 truncates toward zero: for 7 the start is pivot minus 3 days and
			// the end pivot plus 3, so the drawn range is 6 days.
			timebarStartDate.AddDays( -timeBarLength / 2 );

			timebarEndDate = new WorldDate( timebarPivotDate );
			timebarEndDate.AddDays( timeBarLength / 2 );
		}

		public void IncrementTimeBarPivot( int hoursToIncrement )
		{
			// Only moves the pivot; nothing moves on screen until UpdateTimeBar runs and
			// recomputes the range from it.
			timebarPivotDate.AddHours( hoursToIncrement );
		}

		public void ResetTimeBarPivotToNow()
		{
			timebarPivotDate = Game.Instance.Now;
		}

		public WorldDate CenterDateOfTimeline()
		{
			// Adds back the same truncated half-length that SetTimeBarDateRange subtracts: for
			// length 7, the start is pivot minus 3 days and the centre is the start plus 3 days.
			var halfStartEnd = new WorldDate( timebarStartDate );
			halfStartEnd.AddDays( timeBarLength / 2 );
			return halfStartEnd;
		}

		private float WindowWidth()
		{
			return TimeBarTransform.GetComponent<RectTransform>().rect.width;
		}

		private float WindowHeight()
		{
			return TimeBarTransform.GetComponent<RectTransform>().rect.height;
		}

		private float WindowDayWidth()
		{
			// Window width per day, used to size season backgrounds; the width is a float, so the
			// division by the int length is done in floating point.
			return ( TimeBarTransform.GetComponent<RectTransform>().rect.width ) / timeBarLength;
		}

		// Determines the icon prefab and creates it
		// Puts the prefab on the timebar.
		public void PositionEvent( TimeBarEvent timeBarEvent )
		{
			if( timebarStartDate == timebarEndDate )
			{
				UnityEngine.Debug.LogError( "the end date and start date must not be the same to view data on the calendar." );
			}

			GameObject icon = GetIcon( timeBarEvent );

			icon.transform.SetParent( TimeBarTransform );
			icon.transform.localScale = Vector3.one * iconSize * timeBarEvent.iconScale;

			// Position is the event's share of the range measured from the end: width 600, a
			// 144-hour range and an event 36 hours before the end give a multiplier of 0.25 and x
			// = 600 - 150 = 450.
			float hoursFromEnd = ( timebarEndDate - timeBarEvent.eventDate ).InPartialHours;
			float totalHours = ( timebarEndDate - timebarStartDate ).InPartialHours;
			float multiplier = hoursFromEnd / totalHours;

			// The start date maps to x 0 and the end date to the full width; y is always 0.
			icon.transform.localPosition = new Vector3( WindowWidth() - ( WindowWidth() * multiplier ), 0, 0 );
			icon.GetComponent<TimeBarIcon>().PostPositioning();
		}

		void FlipIcons()
		{
			foreach( var timeBarEvent in timeBarEvents )
			{
				if( timeBarEvent.doesFlip )
				{
					FlipIcon( timeBarEvent );
				}
			}
		}
		void FlipIcon( TimeBarEvent timeBarEvent )
		{

			if( timeBarEvent.doesFlip )
			{

				// GetIcon also reapplies the skin, and the shared flipper toggles only for
				// flipping entries, so those alternate in list order.
				var icon = GetIcon( timeBarEvent ).GetComponent<TimeBarIcon>();

				icon.FlipIcon( flipper );
				flipper = !flipper;
			}
		}

		GameObject GetIcon( TimeBarEvent timeBarEvent )
		{
			// create the icon physical prefab
			if( !timeBarEvent.iconObject )
			{
				// The prefab is instantiated once per entry and reused on later redraws, but every
				// call still reapplies colour, scale, image, text and info box from the entry.
				timeBarEvent.iconObject = Instantiate( Resources.Load( "UI/TimeBar/TimeBarIcon" ) ) as GameObject;
				timeBarEvent.iconObject.name = timeBarEvent.eventName;
			}

			// Configure icon
			TimeBarIcon iconSkin = timeBarEvent.iconObject.GetComponent<TimeBarIcon>();

			if( timeBarEvent.hasMask )
			{
				iconSkin.EnableMask();
			}

			iconSkin.SetColor( timeBarEvent.color );

			// A zero imageScale leaves the prefab's own scale in place.
			if( timeBarEvent.imageScale != Vector3.zero )
			{
				iconSkin.SetImageScale( timeBarEvent.imageScale );
			}

			iconSkin.SetIconImage( timeBarEvent.iconName, timeBarEvent.color );

			iconSkin.SetText( timeBarEvent.iconLabel, timeBarEvent.labelHeight, timeBarEvent.fontSize );

			iconSkin.SetHoverOverText( timeBarEvent.description );

			iconSkin.SetCalendarInfoBox( timeBarEvent.summary, showInfoBox );

			return timeBarEvent.iconObject;
		}

		public void SortHeirarchy()
		{
			// OrderBy is stable, so entries with equal layers keep list order; moving each icon to
			// the last sibling in that order draws higher layers over lower ones. Every entry must
			// already have an iconObject from PositionEvent.
			timeBarEvents = timeBarEvents.OrderBy( x => x.layer ).ToList();
			foreach( var evt in timeBarEvents )
			{
				evt.iconObject.transform.SetAsLastSibling();
			}
		}

		void PositionInfoBoxes()
		{
			List<CalendarInfoBox> tbis = GetListOfAllCAlendarInfoBoxes();

			foreach( var item in tbis )
			{
				// Every box receives the full list of box transforms, its own included.
				item.DodgeBoxes( tbis.Select( x=>x.transform ).ToList() );
			}
		}

		List<CalendarInfoBox> GetListOfAllCAlendarInfoBoxes()
		{
			List<CalendarInfoBox> tbis = new List<CalendarInfoBox>();
			foreach( var timeBarEvent in timeBarEvents )
			{
				// Each icon must carry a TimeBarIcon whose CalenderInfoBoxGo has a
				// CalendarInfoBox.
				var infoBox = timeBarEvent.iconObject.GetComponent<TimeBarIcon>().CalenderInfoBoxGo.GetComponent<CalendarInfoBox>();

				tbis.Add( infoBox );
			}

			return tbis;
		}

		string HoverOverText( TimeBarEvent timeBarEvent )
		{
			return "<color =#" + ColorToHex( timeBarEvent.color ) + ">"
				+ timeBarEvent.summary + "</color>\n"
				+ timeBarEvent.eventDate.GetDateTime() + "\n"
				+ timeBarEvent.description;
		}

		string ColorToHex( Color32 color )
		{
			return color.r.ToString( "X2" ) + color.g.ToString( "X2" ) + color.b.ToString( "X2" );
		}

		void RemoveEventFromTimeBar( TimeBarEvent timeBarEvent )
		{
			if( timeBarEvent == null )
			{
				return;
			}

			timeBarEvents.Remove( timeBarEvent );
			// The entry leaves the list at once, while Unity destroys the icon object at the end
			// of the frame.
			Destroy( timeBarEvent.iconObject );
		}

		void ClearAllEventsFromTimebar()
		{
			while( timeBarEvents.Count > 0 )
			{
				// Always takes index 0 because each removal shrinks the list.
				TimeBarEvent timebarEvent = timeBarEvents[ 0 ];
				RemoveEventFromTimeBar( timebarEvent );
			}
		}

		public void ClearOutdatedEventsFromTimebar()
		{
			// Snapshotted with ToList, since removing while enumerating timeBarEvents would throw;
			// entries go if outside the range or marked refreshAlways, unless forcePersist is set.
			List<TimeBarEvent> outdatedTimebarEvents = timeBarEvents.Where( x => ( x.eventDate < timebarStartDate || x.eventDate > timebarEndDate || x.refreshAlways == true ) && ( x.forcePersist == false ) ).ToList();

			for( int i = 0; i < outdatedTimebarEvents.Count; i++ )
			{
				RemoveEventFromTimeBar( outdatedTimebarEvents[ i ] );
			}

			// Seasons are kept from 3 months before the start to 6 months after the end; this pass
			// matches by the Season name prefix, so it also catches forcePersist backgrounds.
			WorldDate SeasonLeftCleanUpDate = new WorldDate( timebarStartDate );
			SeasonLeftCleanUpDate.AddMonths( -3 );
			WorldDate SeasonRightCleanupDate = new WorldDate( timebarEndDate );
			SeasonRightCleanupDate.AddMonths( 6 );

			outdatedTimebarEvents = timeBarEvents.Where( x => x.eventName.StartsWith( "Season" ) 
				&& ( x.eventDate < SeasonLeftCleanUpDate || x.eventDate > SeasonRightCleanupDate ) ).ToList();

			for( int i = 0; i < outdatedTimebarEvents.Count; i++ )
			{
				RemoveEventFromTimeBar( outdatedTimebarEvents[ i ] );
			}
		}

		void RemoveEventAndUpdate( TimeBarEvent timeBarEvent )
		{
			RemoveEventFromTimeBar( timeBarEvent );
			UpdateTimeBar();
		}

		void AddEventToTimeBar( TimeBarEvent newEvent )
		{
			// Identity is name plus date: a duplicate is not added, and only its imageScale is
			// copied to the existing entry, which keeps season widths in step with the current day
			// width.
			if( !DoesExist( newEvent ) )
			{
				timeBarEvents.Add( newEvent );
			}
			else
			{
				CopyAttributes( newEvent );
			}
		}

		private void CopyAttributes( TimeBarEvent newEvent )
		{
			var evt = GetEvent( newEvent );
			evt.imageScale = newEvent.imageScale;
		}

		public void Close()
		{
			Messenger.Broadcast( Events.ToggleCalendarWindow );
		}

		bool DoesExist( TimeBarEvent newEvent )
		{
			return timeBarEvents.Any( x => ( x.eventName == newEvent.eventName && x.eventDate == newEvent.eventDate ) );
		}

		TimeBarEvent GetEvent( TimeBarEvent newEvent )
		{
			return timeBarEvents.Find( x => ( x.eventName == newEvent.eventName && x.eventDate == newEvent.eventDate ) );
		}

		void StartMoving( Transform iconTransform, Vector3 targetPosition )
		{
			StartCoroutine( SmoothMove( iconTransform, iconTransform.localPosition, targetPosition, TimeBarMoveSpeed ) );
		}

		IEnumerator SmoothMove( Transform iconTransfrom, Vector3 startpos, Vector3 endpos, float seconds )
		{
			float t = 0.0f;
			while( t <= 1.0 )
			{
				if( !iconTransfrom )
				{
					yield break;
				}

				t += Time.deltaTime / seconds;
				iconTransfrom.localPosition = Vector3.Lerp( startpos, endpos, Mathf.SmoothStep( 0.0f, 1.0f, t ) );
				yield return new WaitForSeconds( .01f );
			}
		}
	}
}
