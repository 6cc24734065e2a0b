/*
 * Models one notification: tooltip text, an optional game date it refers to, a click callback and
 * a real-time auto-dismiss timer. NotificationFactory picks the subclass for a category, and each
 * subclass constructor sets its category, icon and dismiss flags. GetToolTipText works out the
 * time relative to Game.Instance.Now each time it is called. Saving keeps only the category, so a
 * loaded notification is rebuilt through the factory with empty text, no date and no callback.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using TMPro;
using UnityEngine;

namespace Archmage
{
    [SaveById]
	public class Notification : ISaveable
	{
		public NotificationCategory notificationCategory;
		public Action OnClickCallback;
		protected string tooltipText;
        protected WorldDate eventTime;
        public bool willAutoDismiss;
        public bool disableable;
        public bool disabled;
        /// <summary>
        /// Holds real seconds since startup, so expiry counts wall-clock time and ignores game time
        /// passing.
        /// </summary>
        protected float timeAdded;

		/// <summary>
		/// NotificationUI loads the icon from the Resources path made of defaultIconPath followed
		/// by categoryIcon.
		/// </summary>
		public string defaultIconPath = "Textures/icons/";
		public string categoryIcon = "book (6)";
		protected float timeoutTime = 300; // 300 seconds/ 5 minutes
		/// <summary>
		/// NotificationUI clears this after the first drop-down animation, so rebuilding the list
		/// does not play it again.
		/// </summary>
		public bool isNewNotification = true;

		public Notification (string tooltipText, WorldDate eventTime = null, Action OnClickCallback = null)
		{
			// The timestamp is set at construction, so a notification rebuilt from a save starts a
			// fresh timeout.
			timeAdded = Time.realtimeSinceStartup;

			this.tooltipText = tooltipText;
			this.eventTime = eventTime;
			this.OnClickCallback = OnClickCallback;
        }

		public virtual string GetToolTipText()
		{
			string toolTipText = tooltipText ?? "";

            if (eventTime != null)
            {
                // True when the event date is already in the past.
                bool isEvent = (eventTime - Game.Instance.Now).IsNegative;
                // Only the largest nonzero unit is shown, so a gap of several months and days
                // reads as months only.
                var (years, months, weeks, days, hours, remainingMinutes) = WorldDate.GetTimeDifference(Math.Abs((eventTime - Game.Instance.Now).InPartialHours));
                string timeText = "";

                if (years > 0)
                {
                    timeText = $"{years} {utility.Pluralize("year", years)}";
                }
                else if (months > 0)
                {
                    timeText = $"{months} {utility.Pluralize("month", months)} ";
                }
                else if (weeks > 0)
                {
                    timeText = $"{weeks} {utility.Pluralize("week", weeks)} ";
                }
                else if (days > 0)
                {
                    timeText = $"{days} {utility.Pluralize("day", days)} ";
                }
                else if (hours > 0)
                {
                    timeText = $"{hours} {utility.Pluralize("hour", hours)} ";
                }
                else
                {
                    // When every unit is zero, the line reads Now.
                    toolTipText += "\nNow";
                }

                // If the event time equals Now exactly, no past or future phrase is added.
                if (Game.Instance.Now != eventTime)
                {
                    if (isEvent)
                    {
                        // Past events put ago after the unit, and the trailing space in most unit
                        // texts separates the two words.
                        toolTipText += "\n" + timeText + "ago";
                    }
                    else
                    {
                        toolTipText += "\nin " + timeText;
                    }
                }
            }
            return toolTipText;
		}

		public bool IsExpired ()
		{
			// Notifications that do not auto-dismiss, such as mail, never expire here.
			if (!willAutoDismiss)
			{
				return false ;
			}

			return Time.realtimeSinceStartup - timeAdded >= timeoutTime;
		}

        /// <summary>
        /// Sets the timeout for this notification's category. The disabled flag is set here but
        /// IsExpired does not read it.
        /// </summary>
        public void SetSettings(NotificationSetting notificationSetting)
        {
            disabled = !notificationSetting.enabled;
			timeoutTime = notificationSetting.autoTimeoutTime;
        }

		public static Notification NotificationFactory (string tooltipText, NotificationCategory category, WorldDate eventTime = null, Action OnClickCallback = null)
		{
			// Categories without a case fall back to a plain Notification, whose
			// notificationCategory keeps its default value.
			switch (category)
			{
				case NotificationCategory.General:
					return new Notification (tooltipText, eventTime, OnClickCallback);
                    
                case NotificationCategory.WorldEvent:
                    return new NotificationWorldEvent (tooltipText, eventTime, OnClickCallback);
                    
                case NotificationCategory.Financial:
                    return new NotificationFinancial (tooltipText, eventTime, OnClickCallback);
                    
                case NotificationCategory.Mail:
                    return new NotificationMail (tooltipText, eventTime, OnClickCallback);
                    
                case NotificationCategory.Knowledge:
                    return new NotificationKnowledge (tooltipText, eventTime, OnClickCallback);

                case NotificationCategory.Boats:
                    return new NotificationBoats (tooltipText, eventTime, OnClickCallback);
            }

			return new Notification (tooltipText, eventTime, OnClickCallback);
		}


        public virtual ulong CreateDataRow ()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow ();
            GameSaveSystem.SaveRow(row, this);

            // Only the category is written; the text, date, callback and flags are not saved.
            row.notificationCategory = notificationCategory;

            return row.id;
        }

        public class DataRow : BaseDataRow
        {
            public NotificationCategory notificationCategory;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId ();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract ()
            {
                // The notification is rebuilt through the factory, so its subclass, icon and
                // dismiss flags match the saved category.
                return NotificationFactory("", notificationCategory);                
            }
        }
    }
}
