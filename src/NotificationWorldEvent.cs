using Defiance;
using System;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Category defaults for this notification type: it can be disabled, dismisses itself and uses
    /// its own icon.
    /// </summary>
    public class NotificationWorldEvent : Notification
    {
        public NotificationWorldEvent(string tooltipText, WorldDate eventTime = null, Action OnClickCallback = null) : base(tooltipText, eventTime, OnClickCallback)
        {
            notificationCategory = NotificationCategory.WorldEvent;
            disableable = true;
			willAutoDismiss = true;
			categoryIcon = "paper official2";
        }
    }
}
