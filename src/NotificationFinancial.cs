/*
 * Financial notification that can be disabled, dismisses itself after the timeout and uses the
 * paper official1 icon.
 */
using System;
using UnityEngine;

namespace Archmage {
	public class NotificationFinancial : Notification
	{
        public NotificationFinancial(string tooltipText, WorldDate eventTime = null, Action OnClickCallback = null) : base(tooltipText, eventTime, OnClickCallback)
        {
            notificationCategory = NotificationCategory.Financial;
            disableable = true;
			willAutoDismiss = true;
			categoryIcon = "paper official1";
        }
	}
}
