/*
 * Displays a window summarizing one book-study session from a BookProgressData. Create
 * instantiates the window prefab under the window container and passes the data to Initialize.
 * Initialize fills in the widgets that Awake looked up by custom tag, and it shows or hides panels
 * depending on whether the book was completed, scholarship was gained or a practicum happened.
 * Pressing continue destroys the window and then raises OnClose so the caller can resume.
 */
using Archmage;
using Defiance;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Archmage.UI;
using Archmage.GameSaveSystems;

namespace Archmage
{
    public class BookSummaryUI : MonoBehaviour
    {
        /// <summary>
        /// Subscribers attach to the instance returned by Create; it fires once per continue press,
        /// after Destroy has been requested.
        /// </summary>
        public event Action OnClose;

        TMP_Text completionDisplayText;
        TMP_Text resultDescription;
        TMP_Text scholarshipGainText;
        TMP_Text timePassedText;
        TMP_Text bookBeforeProgressText;
        TMP_Text bonusesAppliedText;
        TMP_Text inspirationReceivedText;

        Image resultImage;
        Image inspirationIcon;

        GameObject summaryPanel;
        GameObject resultImagePanel;
        GameObject resultDescriptionPanel;
        GameObject scholarshipGainPanel;
        GameObject resultsRule;
        GameObject inspirationPanel;
        GameObject practicumPanel;

        Button continueButton;

        /// <summary>
        /// Each tag string must match a custom tag on a child of the prefab, since Initialize
        /// writes to these fields without checking them.
        /// </summary>
        private void Awake()
        {
            completionDisplayText = gameObject.GetChildByCustomTag<TMP_Text>("Completion Text");
            resultDescription = gameObject.GetChildByCustomTag<TMP_Text>("Result Text");
            scholarshipGainText = gameObject.GetChildByCustomTag<TMP_Text>("Scholarship Gain Text");
            timePassedText = gameObject.GetChildByCustomTag<TMP_Text>("Time Passed Text");
            bookBeforeProgressText = gameObject.GetChildByCustomTag<TMP_Text>("Progress Before Text");
            bonusesAppliedText = gameObject.GetChildByCustomTag<TMP_Text>("Bonuses Text");
            inspirationReceivedText = gameObject.GetChildByCustomTag<TMP_Text>("Inspiration Text");

            resultImage = gameObject.GetChildByCustomTag<Image>("Result Image");
            inspirationIcon = gameObject.GetChildByCustomTag<Image>("Inspiration Icon");

            summaryPanel = gameObject.GetChildByCustomTag("Book Summary Panel");
            resultImagePanel = gameObject.GetChildByCustomTag("Result Image Panel");
            resultDescriptionPanel = gameObject.GetChildByCustomTag("Result Description Panel");
            scholarshipGainPanel = gameObject.GetChildByCustomTag("Scholarship Gain Panel");
            resultsRule = gameObject.GetChildByCustomTag("Results Rule");
            inspirationPanel = gameObject.GetChildByCustomTag("Inspiration Panel");
            practicumPanel = gameObject.GetChildByCustomTag("Practicum Panel");

            continueButton = gameObject.GetChildByCustomTag<Button>("Continue Button");
            continueButton.onClick.AddListener(HandleContinue);
        }

        /// <summary>
        /// A null data object only logs and returns, so the window stays as the prefab laid it out,
        /// with the continue button still wired.
        /// </summary>
        void Initialize(BookProgressData data)
        {
            if (data == null)
            {
                DLogger.Error(482, "data was null. Can not show info on BookProgressData.", ProcessTag.UI);
                return;
            }

            if (data.completed)
            {
                completionDisplayText.text = string.Format("{0} Complete!", data.book.GetName());

                resultImagePanel.SetActive(true);
                // The sprite is loaded from Resources by the book's image name under
                // Textures/EventCards.
                resultImage.sprite = Resources.Load<Sprite>("Textures/EventCards/" + data.book.image);
                resultDescriptionPanel.SetActive(true);
                resultDescription.text = data.book.GetFeatureDescription();
            }
            else
            {
                completionDisplayText.text = string.Format("{0} Progress", data.book.GetName());
                resultImagePanel.SetActive(false);
                resultDescriptionPanel.SetActive(false);
            }

            // A gain of zero or less hides the panel, so only positive gains are shown, formatted
            // with a sign.
            if (data.scholarshipGained > 0)
            {
                scholarshipGainPanel.SetActive(true);
                scholarshipGainText.text = string.Format("Gained Scholarship! {0}", Tag.Good(Tag.PlusMinus(data.scholarshipGained)));
            }
            else
            {
                scholarshipGainPanel.SetActive(false);
            }

            // The separator rule appears only when at least one of the result sections above it is
            // visible.
            resultsRule.SetActive(data.completed || data.scholarshipGained > 0);

            // timePassed is in hours and is split into whole days plus leftover hours; the int
            // cast truncates. For example, if hoursPerDay were 24, a timePassed of 30.5 gives 1
            // day and 6.5 hours.
            int days = (int)(data.timePassed / WorldDate.hoursPerDay);
            float hours = data.timePassed - (days * WorldDate.hoursPerDay);
            timePassedText.text = string.Format("{0} Time Passed: {1} Days, {2:N1} Hours", Tag.IconTime(), days, hours);

            // This reads the book's current studyProgress rather than data.beforeProgress, and N0
            // rounds it to a whole number.
            bookBeforeProgressText.text = string.Format("Book Progress: {0:N0}/{1}", data.book.studyProgress, data.book.totalStudyTime);

            // The bonuses text and the inspiration panel are hidden on every call, whatever the
            // bonus fields or gotInspiration hold.
            bonusesAppliedText.gameObject.SetActive(false);

            inspirationPanel.SetActive(false);

            practicumPanel.SetActive(data.gotPracticum);
        }

        /// <summary>
        /// Unity defers the actual destruction to the end of the frame, so OnClose handlers still
        /// run while this object exists.
        /// </summary>
        private void HandleContinue()
        {
            Destroy(gameObject);
            OnClose?.Invoke();
        }

        /// <summary>
        /// Callers get the configured instance back and can subscribe to OnClose on it.
        /// </summary>
        public static BookSummaryUI Create(BookProgressData data)
        {
            BookSummaryUI instance = ResourceLoader.GetPrefabInstance<BookSummaryUI>(WindowContainer.Get(), "UI/Windows/WindowBookSummary");
            instance.Initialize(data);
            return instance;
        }
    }

    /// <summary>
    /// Plain data carrier for one study session. Of its fields, this window reads book, timePassed,
    /// scholarshipGained, completed and gotPracticum.
    /// </summary>
    public class BookProgressData
    {
        public Book book;
        /// <summary>
        /// This value is in hours, as Initialize divides it by WorldDate.hoursPerDay.
        /// </summary>
        public float timePassed;

        public float beforeProgress;
        public float afterProgress;

        public float scholarshipBonus;
        public float libraryBonus;
        public float schoolBonus;

        public int scholarshipGained;

        public bool completed;
        public bool gotInspiration;
        public bool gotPracticum;
    }
}
