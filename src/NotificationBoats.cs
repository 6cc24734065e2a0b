/*
 * Boat notification that can be disabled, dismisses itself after the timeout and shows the
 * ShipNotification icon.
 */
using System;
using UnityEngine;

namespace Archmage {
	public class NotificationBoats : Notification
	{
        public NotificationBoats(string tooltipText, WorldDate eventTime = null, Action OnClickCallback = null) : base(tooltipText, eventTime, OnClickCallback)
        {
            notificationCategory = NotificationCategory.Boats;
            disableable = true;
			willAutoDismiss = true;
			categoryIcon = "ShipNotification";
        }
	}
}
