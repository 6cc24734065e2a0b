/*
 * Binds a UI toggle to the disableRivals setting and saves the settings on every change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class DisableRivalsToggle : MonoBehaviour
    {
        Toggle toggle;

        void Awake()
        {
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(ToggleClicked);
        }

        void Start()
        {
            // The listener is already attached here. If this assignment changes the toggle's
            // state, it fires ToggleClicked, which writes the same value back and saves.
            toggle.isOn = ApplicationMaster.Instance.Settings.disableRivals;
        }

        public void ToggleClicked(bool enabled)
        {
            ApplicationMaster.Instance.Settings.disableRivals = enabled;

            ApplicationMaster.Instance.Settings.Save();
        }
    }
}
