/*
 * Stores per-category notification settings, namely whether the category is enabled and how long
 * its notifications stay before auto-dismiss. The settings are saved as a DataRow, and
 * Notification.SetSettings copies them onto a notification.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class NotificationSetting : ISaveable
    {
        public bool enabled = true;
        public float autoTimeoutTime = 300; // 300 seconds/ 5 minutes
        public NotificationCategory Category;

		public virtual ulong CreateDataRow ()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey (this)) {
				return GameSaveSystem.visitedObjects [this];
			}

			var row = new DataRow ();
			GameSaveSystem.SaveRow (row, this);

			row.enabled = enabled;
            row.autoTimeoutTime = autoTimeoutTime;
            // The category is stored as its int value and cast back in Extract. Changing the
            // enum's numeric values would therefore map saved settings to other categories.
            row.category = (int)Category;

			return row.id;
		}

        public class DataRow : BaseDataRow
        {
            public int category;
            public bool enabled;
            public float autoTimeoutTime;
			
            public DataRow ()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof (DataRow).ToString ();
			}

			public override ISaveable Extract ()
			{
                var notficationSetting = new NotificationSetting ();
                notficationSetting.enabled = enabled;
                notficationSetting.autoTimeoutTime = autoTimeoutTime;
                notficationSetting.Category = (NotificationCategory)category;

				return notficationSetting;
			}
		}

        /// <summary>
        /// Left empty because every field is stored inline and there are no references to resolve.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
		{
		}
	}
}
