/*
 * Owns the on-screen notification list. Once per second it drops expired entries from
 * Game.Instance.notifications. When any were removed, it rebuilds every notification UI object
 * from that list. The static CreateNotifications goes through the instance set in Awake, so a
 * NotificationSystem must already have awoken in the scene.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class NotificationSystem : MonoBehaviour
    {
        public Transform notificationParent;
        public GameObject notificationGO;
        float refreshNotificationsRate = 1f;
        static NotificationSystem instance;

        void Awake()
        {
			instance = this;
		}

		void Start()
		{
			// The method is called by name, so renaming RemoveExpiredNotifications would stop this
			// timer without any error. The first call comes after one second, then one every
			// second.
			InvokeRepeating("RemoveExpiredNotifications", refreshNotificationsRate, refreshNotificationsRate);
		}

        public void RemoveExpiredNotifications()
		{
			if ((Game.Instance?.notifications?.Count ?? 0) <= 0)
				return;
                
			
			bool agregateDeletion = false;

			// Walks the list backwards so RemoveAt does not shift entries that have not been
			// checked yet.
			for (int i = Game.Instance.notifications.Count - 1; i >= 0; i--)
			{
				if (Game.Instance.notifications [i].IsExpired ())
				{
					Game.Instance.notifications.RemoveAt (i);
					agregateDeletion = true;
				}
			}

			// Updae if any notification was deleted
			if (agregateDeletion)
			{
				CreateNotifications ();
			}
		}

		void CreateNotificationsInternal ()
		{
			// Rebuilds from scratch: it destroys all existing UI children, then instantiates one
			// object per notification.
			UnityUtility.DestroyChildrenOf (notificationParent);

			foreach (var notificationData in Game.Instance.notifications)
			{
				GameObject notificationObject = Instantiate (notificationGO, notificationParent);
				var notificationUI = notificationObject.GetComponent<NotificationUI> ();
				notificationUI.Setup (notificationData);
			}
		}

		public static void CreateNotifications ()
		{
			instance.CreateNotificationsInternal ();
		}
    }
}
