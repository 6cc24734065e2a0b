/*
 * Adds dated reminders to knowledge cards. KnowledgeNotification holds one
 * KnowledgeNotificationData and uses ShouldNotify to decide whether today should raise a reminder.
 * ShouldNotify records when it last fired and, for annual events, moves the stored dates into the
 * current cycle's years. KnowledgeNotificationData keeps the text, event date, reminder date and
 * last-notified date, and saves the dates by row id. Loading takes two steps: Extract copies the
 * plain values, then FillReference resolves the referenced objects by id.
 */
using System;
using Defiance;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Used to notify a player that has this knowledge about an upcoming event
    /// </summary>
    public abstract class KnowledgeNotification : Knowledge
    {
        /// <summary>
        /// Null means the card never raises a reminder.
        /// </summary>
        public KnowledgeNotificationData knowledgeNotification;

        [ForSerializationOnly]
        public KnowledgeNotification()
        {

        }

        public KnowledgeNotification(Memory memory,
            string title,
            string description,
            string sprite,
            KnowledgeNotificationData notification) : base(memory, title, description, sprite)
        {
            knowledgeNotification = notification;
        }

        public bool ShouldNotify()
        {
            if (knowledgeNotification == null)
                return false;

            KnowledgeNotificationData notification = knowledgeNotification;
            WorldDate now = Game.Instance.Now;
            // A one-off event that has fired once never fires again.
            if (!notification.annualEvent && notification.dateNotified != null)
                return false;

            // non annual event determination
            if (!knowledgeNotification.annualEvent)
            {
                // Reading a.IsDatePast(b) as a being earlier than b, which matches the annual
                // branch's own comment, this fires on the reminder date or on any later day before
                // the event. So a reminder missed on its exact day still goes out.
                bool shouldNotify = now.IsSameDate(notification.notificationDate) || (!now.IsDatePast(notification.notificationDate) && now.IsDatePast(notification.eventDate));
                if (shouldNotify)
                    notification.dateNotified = new WorldDate(now);

                return shouldNotify;
            }

            // is an annual event
            if (now.IsSameMonthAndDay(notification.notificationDate) &&
                (notification.dateNotified == null || !now.IsSameDate(notification.dateNotified)))
            {
                // Exact reminder day of an annual event: both dates move into today's year, e.g.
                // reminder Mar 10 and event Mar 15 become year 5 dates on Mar 10 of year 5; the
                // dateNotified check stops a second reminder that same day.
                notification.dateNotified = new WorldDate(now);
                notification.notificationDate = new WorldDate(now.Year, notification.notificationDate.Month, notification.notificationDate.Day, 0, 0);
                notification.eventDate = new WorldDate(now.Year, notification.eventDate.Month, notification.eventDate.Day, 0, 0);
                return true;
            }

            // The branches below catch days after the reminder day and before the event, for
            // events whose window crosses a year end and for those that do not.
            if (notification.eventDate.IsMonthAndDayPast(notification.notificationDate)) // event date is earlier in the year than notification date
            {
                // notification was last year, event is this year
                if (now.IsMonthAndDayPast(notification.notificationDate) && now.IsMonthAndDayPast(notification.eventDate))
                {
                    // A reminder sent in the window's first year has dateNotified one year behind
                    // now's year here, so this window counts as already notified.
                    if (notification.dateNotified == null || notification.dateNotified.Year + 1 != now.Year)
                    {
                        // Dates are pinned to the window containing today; e.g. reminder Dec 28,
                        // event Jan 3, today Jan 1 of year 6 gives a reminder on Dec 28 of year 5
                        // and an event on Jan 3 of year 6.
                        notification.dateNotified = new WorldDate(now);
                        notification.notificationDate = new WorldDate(now.Year - 1, notification.notificationDate.Month, notification.notificationDate.Day, 0, 0);
                        notification.eventDate = new WorldDate(now.Year, notification.eventDate.Month, notification.eventDate.Day, 0, 0);
                        return true;
                    }
                    // This window has already been notified.
                    return false;
                }

                // in-between, notification has happened this year
                if (notification.notificationDate.IsMonthAndDayPast(now) && notification.eventDate.IsMonthAndDayPast(now))
                {
                    // E.g. reminder Dec 28, event Jan 3, today Dec 30 of year 5: this fires unless
                    // a reminder already went out in year 5.
                    if (notification.dateNotified == null || notification.dateNotified.Year != now.Year)
                    {
                        notification.dateNotified = new WorldDate(now);
                        notification.notificationDate = new WorldDate(now.Year, notification.notificationDate.Month, notification.notificationDate.Day, 0, 0);
                        // The event falls in the following year because the window crosses the
                        // year end.
                        notification.eventDate = new WorldDate(now.Year + 1, notification.eventDate.Month, notification.eventDate.Day, 0, 0);
                        return true;
                    }
                }
                return false;
            }
            else
            {
                // in-between, notification and event have happened this year
                if (notification.notificationDate.IsMonthAndDayPast(now) && now.IsMonthAndDayPast(notification.eventDate))
                {
                    // Window inside one year, e.g. reminder Mar 10, event Mar 15, today Mar 12 of
                    // year 5: both dates move to year 5 unless a reminder already went out that
                    // year.
                    if (notification.dateNotified == null || notification.dateNotified.Year != now.Year)
                    {
                        notification.dateNotified = new WorldDate(now);
                        notification.notificationDate = new WorldDate(now.Year, notification.notificationDate.Month, notification.notificationDate.Day, 0, 0);
                        notification.eventDate = new WorldDate(now.Year, notification.eventDate.Month, notification.eventDate.Day, 0, 0);
                        return true;
                    }
                }
            }

            // Today lies outside every reminder window.
            return false;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            AbstractKnowledgeNotificationDataRow knowledgeNotificationRow = row as AbstractKnowledgeNotificationDataRow;
            // The reminder data is its own saved row, linked by id; if the lookup yields anything
            // other than KnowledgeNotificationData, the as cast leaves null and the card stops
            // notifying.
            this.knowledgeNotification = GameSaveSystem.GetById(knowledgeNotificationRow.knowledgeNotification) as KnowledgeNotificationData;
        }

        /// <summary>
        /// Serialized data row
        /// </summary>
        public abstract class AbstractKnowledgeNotificationDataRow : AbstractKnowledgeDataRow
        {
            public ulong knowledgeNotification;

            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeNotification.AbstractKnowledgeNotificationDataRow"/> class.
            /// </summary>
            public AbstractKnowledgeNotificationDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Derived row constructors run after this one and set id and rowType again, so the
                // values kept are theirs.
                rowType = typeof(AbstractKnowledgeNotificationDataRow).ToString();
            }

            public override void SetBaseKnowledgeRow(Knowledge knowledge)
            {
                base.SetBaseKnowledgeRow(knowledge);
                KnowledgeNotification knowledgeNotification = knowledge as KnowledgeNotification;
                // 0 stands for no reminder data.
                this.knowledgeNotification = knowledgeNotification.knowledgeNotification == null ? 0 :
                    knowledgeNotification.knowledgeNotification.CreateDataRow();
            }
        }
    }

    public class KnowledgeNotificationData : ISaveable
    {
        public string text;
        public WorldDate eventDate;
        public WorldDate notificationDate;
        /// <summary>
        /// Used only when the reminder date is worked out at construction; it is kept for saving.
        /// </summary>
        public int daysBeforeToNotify;
        public bool annualEvent;

        /// <summary>
        /// Null until the first reminder goes out.
        /// </summary>
        public WorldDate dateNotified;

        public KnowledgeNotificationData()
        {

        }

        public KnowledgeNotificationData(string text, WorldDate eventDate, int daysBeforeToNotify, bool annualEvent)
        {
            this.text = text;
            this.eventDate = eventDate;
            this.daysBeforeToNotify = daysBeforeToNotify;
            // E.g. an event on Mar 15 with 5 days gives a reminder date of Mar 10.
            this.notificationDate = new WorldDate(eventDate).SubtractDays(daysBeforeToNotify);
            this.annualEvent = annualEvent;
            this.dateNotified = null;
        }
        

        /// <summary>
        /// Create a new row for ISaveable
        /// </summary>
        /// <returns>The data row.</returns>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // Each date is saved as its own row; 0 stands for a null date.
            row.eventDate = this.eventDate == null ? 0 : this.eventDate.CreateDataRow();
            row.notificationDate = this.notificationDate == null ? 0 : this.notificationDate.CreateDataRow();
            row.dateNotified = this.dateNotified == null ? 0 : this.dateNotified.CreateDataRow();
            row.text = this.text;
            row.daysBeforeToNotify = this.daysBeforeToNotify;
            row.annualEvent = this.annualEvent;
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow knowledgeNotificationDataRow = row as DataRow;
            this.eventDate = GameSaveSystem.GetById(knowledgeNotificationDataRow.eventDate) as WorldDate;
            this.notificationDate = GameSaveSystem.GetById(knowledgeNotificationDataRow.notificationDate) as WorldDate;
            // The dates come back here, after Extract has copied the plain fields.
            this.dateNotified = GameSaveSystem.GetById(knowledgeNotificationDataRow.dateNotified) as WorldDate;
        }

        /// <summary>
        /// Serialized data row
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public ulong eventDate;
            public ulong notificationDate;
            public ulong dateNotified;
            public string text;
            public int daysBeforeToNotify;
            public bool annualEvent;

            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeNotificationData.DataRow"/> class.
            /// </summary>
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Extract this data row instance.
            /// </summary>
            public override ISaveable Extract()
            {
                // The dates stay null here until FillReference resolves their ids.
                return new KnowledgeNotificationData()
                {
                    text = this.text,
                    daysBeforeToNotify = this.daysBeforeToNotify,
                    annualEvent = this.annualEvent
                };
            }
        }
    }
}
