/*
 * Knowledge notification that can be disabled and auto-dismisses. Unlike the other subclasses,
 * eventTime here has no default value.
 */
using Defiance;
using System;
using UnityEngine;

namespace Archmage
{
    public class NotificationKnowledge : Notification
    {
        public NotificationKnowledge(string tooltipText, WorldDate eventTime, Action OnClickCallback = null) : base(tooltipText, eventTime, OnClickCallback)
        {
            notificationCategory = NotificationCategory.Knowledge;
            disableable = true;
			willAutoDismiss = true;
			categoryIcon = "knowledge";
		}
    }
}
