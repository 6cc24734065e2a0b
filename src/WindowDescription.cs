/*
 * Drives a single description panel owned by the HUD, which can be shown with a text or closed.
 * Awake finds the child text and panel by custom tag, clears the text and hides the panel. The
 * static Display and Close methods reach the instance through HUDController. When no instance is
 * found, they log an error and do nothing.
 */
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage
{
    public class WindowDescription : MonoBehaviour
    {
        private TMP_Text textField;
        private GameObject panel;

        void Awake()
        {
            textField = gameObject.GetChildByCustomTag<TMP_Text>("Text");
            panel = gameObject.GetChildByCustomTag("Panel");
            textField.text = "";
            panel.SetActive(false);
        }

        /// <summary>
        /// Sets the text before showing the panel, so the old text never flashes.
        /// </summary>
        public static void Display(string text) {
            var instance = HUDController.Instance.windowDescription;
            if (instance == null) {
                DLogger.Error(517, "Unsuccessfully tried to access WindowDescription through the HUDController.");
                return;
            }

            instance.textField.text = text;
            instance.panel.SetActive(true);
        }
        
        /// <summary>
        /// Clears the text as well as hiding the panel, so the next Display starts empty.
        /// </summary>
        public static void Close() {
            var instance = HUDController.Instance.windowDescription;
            if (instance == null) {
                DLogger.Error(518, "Unsuccessfully tried to access WindowDescription through the HUDController.");
                return;
            }
            
            instance.textField.text = "";
            instance.panel.SetActive(false);
        }
    }
}
