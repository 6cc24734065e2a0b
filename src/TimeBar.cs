/*
 * A CalendarUI variant whose window starts at the current game time, spans timeBarLength days, and
 * is moved by dateShift days. UpdateTimeBar runs these steps in order: set the range, drop
 * outdated events, load the player's calendar events, draw date icons, position each event, sort
 * the hierarchy and number the UIMoon children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class TimeBar : CalendarUI
    {
        public int dateShift = 0;
        public override void SetTimeBarDateRange()
        {
            timebarStartDate = Game.Instance.Now;
            timebarEndDate = Game.Instance.Now;
            timebarEndDate.AddDays(timeBarLength);
            timebarStartDate.AddDays(dateShift);
            timebarEndDate.AddDays(dateShift);
        }
        public override void UpdateTimeBar()
        {
            SetTimeBarDateRange();
            ClearOutdatedEventsFromTimebar();
            // The null-conditional chain leaves currentCalendar null when there is no game or no
            // player.
            currentCalendar = Game.Instance?.player?.playerCalendar;
            AddCalenderEventsToTimebar();

            CreateDateIcons();

            for (int i = 0; i < timeBarEvents.Count; i++)
            {
                TimeBarEvent timeBarEvent = timeBarEvents[i];
                PositionEvent(timeBarEvent);
            }
            SortHeirarchy();

            // Includes inactive children (true), so ids run from 0 in hierarchy order, whether the
            // moon is shown or not.
            List<UIMoon> moons = GetComponentsInChildren<UIMoon>(true).ToList();
            for (int i = 0, icount = moons.Count; i < icount; i++)
            {
                moons[i].id = i;
            }
        }
    }
}
