/*
 * Runs the summary window for an experimentation result. Create loads the window prefab under the
 * window container and calls ShowDisplay. ShowDisplay fills the title, image and bonus line for a
 * success or a failure, then shows the panel and the continue button. Continue hides both and has
 * the game's fade manager fade the screen in.
 */
using Archmage.UI;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class ExperimentationSummaryUI : MonoBehaviour
    {
        [GetByTag("Experimentation Summary Panel")]
        [SerializeField] private GameObject summaryPanel = null;

        [GetByTag("Completion Text")]
        [SerializeField] private TMP_Text completionText = null;

        [GetByTag("Result Image")]
        [SerializeField] private Image resultImage = null;

        [GetByTag("Result Description Panel")]
        [SerializeField] private GameObject resultDescriptionPanel = null;

        [GetByTag("Result Text")]
        [SerializeField] private TMP_Text resultText = null;

        [GetByTag("Bonuses Text")]
        [SerializeField] private TMP_Text bonusesText = null;

        [GetByTag("Continue Button")]
        [SerializeField] private Button continueButton = null;

        private void Awake()
        {
            continueButton.onClick.AddListener(HandleContinue);
        }

        private void HandleContinue()
        {
            summaryPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);
            Game.Instance.screenFadeManager.FadeIn();
        }

        private void ShowDisplay(ExperimentationResultData data)
        {
            if (data.successful) {
                completionText.text = $"{data.school.GetSchool()} Experimentation Successful!";
                resultImage.sprite = data.school.GetEventCardSprite();
                
                // The description panel with successMessage is shown only on success and hidden on
                // failure.
                resultDescriptionPanel.SetActive(true);
                resultText.text = data.successMessage;
            }
            else {
                completionText.text = "Experimentation Failed!";
                // A failure always uses the same sprite, loaded from Resources rather than from
                // the school.
                resultImage.sprite = Resources.Load<Sprite>("Textures/EventCards/fail");
                
                resultDescriptionPanel.SetActive(false);
            }

            // Only schoolBonus is shown on this line; libraryBonus is not read here.
            bonusesText.text = $"{Tag.GoodBadNumber(data.schoolBonus)}% School Bonus";
            summaryPanel.SetActive(true);
            continueButton.gameObject.SetActive(true);
        }

        public static ExperimentationSummaryUI Create(ExperimentationResultData data) {
            var window = GameSaveSystems.ResourceLoader.GetPrefabInstance<ExperimentationSummaryUI>(WindowContainer.Get(), "UI/Windows/WindowExperimentationSummary");
            window.ShowDisplay(data);
            return window;
        }
    }
}
