/*
 * Mail notification with willAutoDismiss off, so IsExpired always returns false and it stays until
 * the player removes it.
 */
using System;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
	public class NotificationMail : Notification
	{
        public NotificationMail(string tooltipText, WorldDate eventTime = null, Action OnClickCallback = null) : base(tooltipText, eventTime, OnClickCallback)
        {
            notificationCategory = NotificationCategory.Mail;
            disableable = true;
			willAutoDismiss = false;
			categoryIcon = "LetterNotification";
		}
	}
}
