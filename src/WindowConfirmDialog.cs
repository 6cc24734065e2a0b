/*
 * Shows a modal-style confirm dialog with optional title, description and buttons, and reports
 * which button was pressed. A static Create loads the prefab, applies a WindowConfirmDialogData
 * and marks the object to survive scene loads. Each button raises its event and then hides the
 * dialog.
 */
using System;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WindowConfirmDialog : MonoBehaviour
    {
        /// <summary>
        /// Both events are raised before the dialog hides. Hiding only deactivates the object, so
        /// listeners stay attached.
        /// </summary>
        public event Action OnConfirm;
        public event Action OnCancel;

        [GetByTag("TextTitle")]
        [SerializeField] private TMP_Text title;
        [GetByTag("TextDescription")]
        [SerializeField] private TMP_Text description;
        [GetByTag("ButtonConfirm")]
        [SerializeField] private Button buttonConfirm;
        [GetByTag("ButtonCancel")]
        [SerializeField] private Button buttonCancel;
        [GetByTag("ButtonConfirmText")]
        [SerializeField] private TMP_Text textButtonConfirm;
        [GetByTag("ButtonCancelText")]
        [SerializeField] private TMP_Text textButtonCancel;

        /// <summary>
        /// Deactivates rather than destroys. The dialog was marked DontDestroyOnLoad, so it
        /// persists until something destroys it.
        /// </summary>
        public void Hide() {
            gameObject.SetActive(false);
        }

        private void Awake() {
            buttonConfirm.onClick.AddListener(OnClickConfirm);
            buttonCancel.onClick.AddListener(OnClickCancel);
        }

        private void OnClickConfirm() {
            OnConfirm?.Invoke();
            Hide();
        }

        private void OnClickCancel() {
            OnCancel?.Invoke();
            Hide();
        }

        /// <summary>
        /// A null title or description hides that text object rather than showing empty text. When
        /// displayButtons is false both buttons are hidden, and the dialog can then only be
        /// dismissed by calling Hide.
        /// </summary>
        private void Initialize(WindowConfirmDialogData data) {
            if (data.title == null) {
                title.gameObject.SetActive(false);
            } else {
                title.gameObject.SetActive(true);
                title.text = data.title;
            }
            
            if (data.description == null) {
                description.gameObject.SetActive(false);
            } else {
                description.gameObject.SetActive(true);
                description.text = data.description;
            }

            if (data.displayButtons) {
                buttonConfirm.gameObject.SetActive(true);
                textButtonConfirm.text = data.confirmText;
                // The cancel button's visibility follows displayDeny. Its label is only rewritten
                // when the button is shown.
                buttonCancel.gameObject.SetActive(data.displayDeny);
                if (data.displayDeny) {
                    textButtonCancel.text = data.denyText;
                }
            } else {
                buttonConfirm.gameObject.SetActive(false);
                buttonCancel.gameObject.SetActive(false);
            }
        }

        public static WindowConfirmDialog Create(WindowConfirmDialogData windowConfirmDialogData) {
            var instance = UnityUtility.CreateInstance<WindowConfirmDialog>("UI/Windows/WindowConfirmDialog");
            instance.Initialize(windowConfirmDialogData);
            // The dialog lives outside any scene, so it survives scene changes.
            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }

        /// <summary>
        /// Uses the data defaults: both buttons shown, labelled "Confirm" and "Cancel".
        /// </summary>
        public static WindowConfirmDialog Create(string title, string description) {
            var data = new WindowConfirmDialogData {title = title, description = description};
            return Create(data);
        }
    }

    /// <summary>
    /// Null title or description hides the matching text. The button flags and labels default to a
    /// two-button Confirm/Cancel dialog.
    /// </summary>
    public class WindowConfirmDialogData {
        public string title;
        public string description;
        public bool displayButtons = true; 
        public string confirmText = "Confirm";
        public string denyText = "Cancel";
        public bool displayDeny = true;
    }
}
