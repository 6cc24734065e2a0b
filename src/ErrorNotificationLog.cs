/*
 * Runs the error log window: one row per ErrorData, plus a detail pane that shows the selected
 * error's message and stack trace. The close button deactivates the object. Reactivating it runs
 * OnEnable, which empties the rows and the detail text, so items must be added again after each
 * activation.
 */
using UnityEngine;
using UnityEngine.UI;
using Defiance;
using TMPro;
using LogData = Defiance.LogData;

namespace Archmage
{
    public class ErrorNotificationLog : MonoBehaviour
    {
        public ErrorNotificationLogItem errorListItemPrefab;

        private Transform errorListContent;
        private TMP_Text detailedDescription;
        private Button closeButton;

        private void Awake()
        {
            errorListContent = gameObject.GetChildByCustomTag<Transform>("Error List Content", true);
            detailedDescription = gameObject.GetChildByCustomTag<TMP_Text>("Detailed Description", true);
            closeButton = gameObject.GetChildByCustomTag<Button>("Close Button", true);
            
            // Closing only deactivates this object. Its rows stay in place until the next OnEnable
            // clears them.
            closeButton.onClick.AddListener(()=>gameObject.SetActive(false));
        }

        private void OnEnable() {
            errorListContent.DestroyAllChildren();
            detailedDescription.text = string.Empty;
        }

        public void AddItem(ErrorData data)
        {
            //add a new error log item
            var newWorldItem = Instantiate(errorListItemPrefab, errorListContent);
            // SetData fills the row before SetAction, so a click passes this same data to
            // SelectItem.
            newWorldItem.SetData(data);
            newWorldItem.SetAction(SelectItem);
        }

        private void SelectItem(ErrorData data)
        {
            // The message and stack trace are separated by one blank line.
            detailedDescription.text = data.message + "\n\n" + data.stackTrace;
        }
    }
}
