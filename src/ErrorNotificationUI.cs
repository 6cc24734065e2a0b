/*
 * Collects errors posted to errorQueue and shows one notification panel for the highest severity
 * logged so far. Awake registers this object with ApplicationMaster and hooks DLogger's write
 * event. In dev mode, Update moves at most one queued error per frame into loggedErrors, skipping
 * low severities and repeated messages. It then activates the panel for the top severity and
 * deactivates the others. Clicking a panel's count opens the log through ShowLogs. The close
 * buttons, and running outside dev mode, call Clear.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Defiance;
using LogData = Defiance.LogData;
using ErrorData = Defiance.ErrorData;
using ErrorSeverity = Defiance.ErrorSeverity;

namespace Archmage
{
    public class ErrorNotificationUI : MonoBehaviour
    {
        private GameObject errorNotificationObject;

        ErrorNotificationPanel mildNotification;
        ErrorNotificationPanel badNotification;
        ErrorNotificationPanel worstNotification;
            
        ErrorNotificationLog errorLogObject;
        
        List<Button> closePanelButtons;

        /// <summary>
        /// A thread-safe queue; Update takes at most one entry from it per frame.
        /// </summary>
        public ConcurrentQueue<ErrorData> errorQueue = new ConcurrentQueue<ErrorData>();
        public List<ErrorData> loggedErrors = new List<ErrorData>();

        void Awake() {
            ApplicationMaster.RegisterErrorNotificationUI(this);
            DLogger.OnWriteLog += ApplicationMaster.OnDLoggerErrorLogged;
            errorNotificationObject = gameObject.GetChildByCustomTag("Error Notification", true);
            
            mildNotification = gameObject.GetChildByCustomTags<ErrorNotificationPanel>("Mild Notification");
            badNotification = gameObject.GetChildByCustomTags<ErrorNotificationPanel>("Bad Notification");
            worstNotification = gameObject.GetChildByCustomTags<ErrorNotificationPanel>("Worst Notification");

            errorLogObject = gameObject.GetChildByCustomTag<ErrorNotificationLog>("Error Log", true);
            
            closePanelButtons = gameObject.GetChildrenByCustomTag<Button>("Close Notifications Button", true);
            foreach(var button in closePanelButtons){
                button.onClick.AddListener(Clear);
            }
        }

        /// <summary>
        /// Max throws on an empty list, so this property is only read after loggedErrors.Any() has
        /// been checked.
        /// </summary>
        public ErrorSeverity severityLevel => loggedErrors.Max(x => x.severity);

        void Update()
        {
            // Outside dev mode everything is cleared on every frame, so no notification stays up.
            if (!Constants.DevMode) {
                Clear();
                return;
            }
            
            if (errorQueue.Any()) {

                // Only one error moves per frame, so a burst of five queued errors takes five
                // frames to reach the list.
                errorQueue.TryDequeue(out ErrorData error);
                
                ErrorSeverity cutoffSeverity = ErrorSeverity.Info;
                
                // An error passes only if its severity is strictly above Info in the enum order.
                bool errorIsShowable = error.severity > cutoffSeverity;
                // Duplicates are matched on message text alone, so the same message at another
                // severity is dropped too.
                bool errorIsNew = loggedErrors.None(data => data.message.Equals(error.message));
                
                if (errorIsShowable && errorIsNew) {
                    loggedErrors.Add(error);
                }
            }

            // update notification panel based on severity
            if (loggedErrors.Any()) {
                errorNotificationObject.SetActive(true);

                ErrorSeverity severity = severityLevel;
                // Counts only errors at the top severity. For example, two Worst and three Bad
                // errors give 2.
                int errorCount = loggedErrors.Where(error => error.severity == severity).Count();
                
                if (severityLevel == ErrorSeverity.Worst)
                {
                    worstNotification.Activate(loggedErrors, errorCount, ShowLogs);
                    badNotification.Deactivate();
                    mildNotification.Deactivate();
                }
                else if (severityLevel == ErrorSeverity.Bad)
                {
                    worstNotification.Deactivate();
                    badNotification.Activate(loggedErrors, errorCount, ShowLogs);
                    mildNotification.Deactivate();
                }
                else if (severityLevel == ErrorSeverity.Info)
                {
                    worstNotification.Deactivate();
                    badNotification.Deactivate();
                    mildNotification.Activate(loggedErrors, errorCount, ShowLogs);
                }
            }
        }
        
        /// <summary>
        /// Hides the whole notification area and drops both pending and logged errors.
        /// </summary>
        public void Clear() {
            errorNotificationObject.SetActive(false);
            errorQueue.Clear();
            loggedErrors.Clear();
        }

        /// <summary>
        /// The log's OnEnable clears old rows when it is activated, so an open log is closed
        /// first; this adds the current list again.
        /// </summary>
        private void ShowLogs()
        {
            errorLogObject.gameObject.SetActive(false);
            errorLogObject.gameObject.SetActive(true);
            
            // Rows are added in the order the errors were first logged.
            foreach (ErrorData data in loggedErrors) {
                errorLogObject.AddItem(data);
            }
        }
    }
}
