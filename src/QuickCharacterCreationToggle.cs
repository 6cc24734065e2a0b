/*
 * Binds a UI Toggle to the saved quick character creation setting, and saves the settings each
 * time the toggle changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Archmage
{
    public class QuickCharacterCreationToggle : MonoBehaviour
    {
        Toggle quickCCToggle;

        /// <summary>
        /// The listener is added here, before Start sets isOn. If the saved value differs from the
        /// toggle's default, that assignment fires ToggleClicked and saves the settings again.
        /// </summary>
        private void Awake()
        {
            quickCCToggle = GetComponent<Toggle>();
            quickCCToggle.onValueChanged.AddListener(ToggleClicked);
        }

        void Start()
        {
            quickCCToggle.isOn = ApplicationMaster.Instance.Settings.quickCharacterCreation;
        }

        public void ToggleClicked(bool enabled)
        {
            ApplicationMaster.Instance.Settings.quickCharacterCreation = enabled;
            ApplicationMaster.Instance.Settings.Save();
        }
    }
}
