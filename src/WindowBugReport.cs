/*
 * Drives a bug-report form that collects a title, description, label and a send-logs choice,
 * builds a report with BugReporter and submits it to a server. The window moves between the
 * Reporting, Processing and Succeeded states, each shown by activating one section, and
 * currentState changes only in SetState. Create and CreateWithRestartButtons spawn the prefab and
 * call Initialize, which fades it in and then enters Reporting. The restart variant also shows
 * buttons that close the window and load the latest save or return to the title screen. Close is
 * refused while Processing and destroys the window after fading out.
 */
using System;
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using DG.Tweening;
using Defiance;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    [CommandPrefix("WindowBugReport.")]
    public class WindowBugReport : MonoBehaviour
    {
        [GetByTag("CanvasGroup")]
        [SerializeField]
        private CanvasGroup canvasGroup;

        [GetByTag("Title")]
        [SerializeField]
        private TMP_InputField inputTitle;


        [GetByTag("Description")]
        [SerializeField]
        private TMP_InputField inputDescription;


        [GetByTag("SendLogs")]
        [SerializeField]
        private Toggle toggleSendLogs;


        [GetByTag("Response")]
        [SerializeField]
        private TMP_Text textResponse;


        [GetByTag("Close")]
        [SerializeField]
        private Button buttonClose;

        [GetByTag("SuccessClose")]
        [SerializeField]
        private Button buttonSuccessClose;

        [GetByTag("Submit")]
        [SerializeField]
        private Button buttonSubmit;

        [GetByTag("Label")]
        [SerializeField]
        private TMP_Dropdown dropdownLabel;

        /// <summary>
        /// SubmitBugReport maps the dropdown's value back into this list by index, so option i is
        /// availableLabels[i].
        /// </summary>
        [SerializeField]
        List<string> availableLabels = new() {"Audio", "Combat", "Dungeon", "Item", "Map", "Monster", "NPC Interactions",
            "Quest", "Quality Of Life", "Spell", "Tower", "World Generation",
            "Other"};


        [GetByTag("SectionReport")]
        [SerializeField]
        private GameObject sectionReport;

        [GetByTag("SectionProcessing")]
        [SerializeField]
        private GameObject sectionProcessing;

        [GetByTag("SectionSucceeded")]
        [SerializeField]
        private GameObject sectionSucceeded;

        [GetByTag("Load Save Panel")]
        [SerializeField]
        private GameObject loadSavePanel;

        [GetByTag("Load Save Button")]
        [SerializeField]
        private Button loadSaveButton;

        [GetByTag("Submitted Load Save Button")]
        [SerializeField]
        private Button submittedLoadSaveButton;

        private float fadeDuration = 0.25f;

        private enum State
        {
            Reporting,
            Processing,
            Succeeded
        }

        /// <summary>
        /// Holds Reporting, the first enum value, until the first SetState call.
        /// </summary>
        private State currentState;

        private void Awake()
        {
            this.inputTitle.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();
            this.inputDescription.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();

            // Replaces any options set on the prefab with availableLabels, in list order.
            this.dropdownLabel.ClearOptions();
            this.dropdownLabel.AddOptions(this.availableLabels);

            this.buttonClose.onClick.AddListener(this.Close);
            this.buttonSubmit.onClick.AddListener(this.SubmitBugReport);

            this.loadSaveButton.onClick.AddListener(this.RestartGame);
            this.submittedLoadSaveButton.onClick.AddListener(this.RestartGame);

            this.buttonSuccessClose.onClick.AddListener(this.Close);
        }

        private void Initialize(bool enableRestartButtons)
        {
            // A single flag controls both restart buttons and their panel.
            this.loadSavePanel.SetActive(enableRestartButtons);
            this.loadSaveButton.gameObject.SetActive(enableRestartButtons);
            this.submittedLoadSaveButton.gameObject.SetActive(enableRestartButtons);

            this.textResponse.text = "";

            this.canvasGroup.DOFade(1, this.fadeDuration).OnComplete(() =>
            {
                // The state and its sections are set only once the fade-in finishes.
                this.SetState(State.Reporting);
            });
        }

        private void Close()
        {
            // Ignored while a submission is in progress, so the window is not destroyed while the
            // request is still awaited.
            if (this.currentState == State.Processing)
            {
                return;
            }

            this.canvasGroup.DOFade(0, this.fadeDuration).OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        }

        private async void SubmitBugReport()
        {
            // Set before validation, so an invalid form passes through Processing and back to
            // Reporting within the same call.
            this.SetState(State.Processing);

            string title = this.inputTitle.text.Trim();
            string desc = this.inputDescription.text.Trim();

            bool sendLogs = this.toggleSendLogs.isOn;

            // Spaces are stripped: "Quality Of Life" becomes "QualityOfLife".
            string logLabel = this.availableLabels[this.dropdownLabel.value]
                .Replace(" ", "");

            string globalErrors = ApplicationMaster.Instance.errorPostData.GetAllCodesAsString();

            // Example: the Combat label gives "UserReport,Combat," followed by the error-code
            // string.
            string customFields = "UserReport," + logLabel + "," + globalErrors;

            // Input is trimmed first, so a title of only spaces is empty and fails here.
            if (!this.IsDataValid(title))
            {
                this.DisplayResponseMessage("Please input a title for this report.");
                this.SetState(State.Reporting);
                return;
            }

            if (!this.IsDataValid(desc))
            {
                this.DisplayResponseMessage("Please input a basic description of what happened.");
                this.SetState(State.Reporting);
                return;
            }

            string recentErrors = ApplicationMaster.Instance.errorPostData.GetDataAsString();

            BugReporter reporter = new BugReporter();
            try
            {
                // The using block disposes the report whether submission succeeds, the server
                // rejects it, or an exception is thrown.
                using (BugReporter.BugReport report = await reporter.GenerateBugReport(title, desc, customFields,
                           sendLogs, recentErrors))
                {
                    BugReporter.BugReportResponse response = await reporter.SubmitReportToServer(report);

                    // Success clears the form and temporary files, shows the success section and
                    // returns before the shared cleanup below.
                    if (response.succeeded)
                    {
                        this.CleanUpForm();
                        reporter.CleanFiles();
                        this.SetState(State.Succeeded);
                        return;
                    }

                    // The server's messages are joined one per line and shown. Control then falls
                    // through to the cleanup and back to Reporting.
                    string combinedMessage = response.messages.ToStringList("\n");

                    this.DisplayResponseMessage(combinedMessage);
                }
            }
            catch (Exception e)
            {
                string content = "Failed to generate and send the Bug Report.";

                this.DisplayResponseMessage(content);

                // The full exception is logged while the user sees only the generic message.
                DLogger.Error(516, e.ToString(), ProcessTag.Windows);
            }

            // Reached after every unsuccessful attempt, whether rejected or thrown. The typed form
            // is kept so the user can retry.
            reporter.CleanFiles();
            this.SetState(State.Reporting);
        }

        private void CleanUpForm()
        {
            this.inputTitle.text = "";
            this.inputDescription.text = "";

            this.textResponse.text = "";
        }

        private void SetState(State state)
        {
            bool reporting = false;
            bool processing = false;
            bool succeeded = false;

            if (state == State.Reporting)
            {
                reporting = true;
            }

            if (state == State.Processing)
            {
                processing = true;
            }

            if (state == State.Succeeded)
            {
                succeeded = true;
            }

            // Exactly one section is active afterwards; for example, Processing shows
            // sectionProcessing and hides the other two.
            this.sectionReport.SetActive(reporting);
            this.sectionProcessing.SetActive(processing);
            this.sectionSucceeded.SetActive(succeeded);

            this.currentState = state;
        }

        private bool IsDataValid(string input)
        {
            // Only null or empty fail; whitespace is rejected only because callers trim first.
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            return true;
        }

        private void DisplayResponseMessage(string message)
        {
            this.textResponse.text = message;
        }


        private void RestartGame()
        {
            // Close only starts the fade-out, so the load or title-screen switch below starts in
            // the same call without waiting for it.
            this.Close();

            if (GameSaveSystem.DoesPreviousGameExist)
            {
                // A previous save takes priority; with none, the player is sent to the title
                // screen.
                ApplicationMaster.Instance.LoadMostRecentGameFile();
            }
            else
            {
                ApplicationMaster.Instance.ReturnToTitleScreen();
            }
        }

        public static void Create()
        {
            // Spawned with no parent transform, and with the restart buttons and their panel
            // hidden.
            ResourceLoader.GetPrefabInstance<WindowBugReport>(null, "UI/Windows/WindowBugReport")
                .Initialize(false);
        }

        public static void CreateWithRestartButtons()
        {
            ResourceLoader.GetPrefabInstance<WindowBugReport>(null, "UI/Windows/WindowBugReport")
                .Initialize(true);
        }
    }
}
