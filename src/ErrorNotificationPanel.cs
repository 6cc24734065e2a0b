using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Defiance;
using ErrorData = Defiance.ErrorData;
using TMPro;

namespace Archmage
{
    /// <summary>
    /// Badge for one severity level, showing an error count and a bug report button.
    /// </summary>
    public class ErrorNotificationPanel : MonoBehaviour
    {
        Button reportBug;
        
        Button notificationCount;
        TMP_Text countText;

        private void Awake()
        {
            notificationCount = gameObject.GetChildByCustomTags<Button>("Notification Count Button");
            countText = gameObject.GetChildByCustomTag<TMP_Text>("Count Text", true);
            reportBug = gameObject.GetChildByCustomTag<Button>("Report Bug Button", true);

            reportBug.onClick.AddListener(HandleReportBugClick);
        }

        public void Activate(List<ErrorData> data, int count, Action CountClicked) {
            // The click handler is only set when the panel goes from hidden to shown, so it is
            // not added again every frame; the one set at an earlier showing is replaced.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                notificationCount.onClick.RemoveAllListeners();
                notificationCount.onClick.AddListener(()=>CountClicked());
            }
            
            // Shows how many errors are logged in total, not the count passed in, padded to two
            // digits: 7 shows as "07".
            countText.text = data.Count.ToString("00");
        }

        public void Deactivate() {
            if (gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
        }

        private void HandleReportBugClick() {
            WindowBugReport.CreateWithRestartButtons();
        }
    }
}
