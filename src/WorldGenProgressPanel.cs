/*
 * Shows world-gen progress as a line of text and a bar fill. Initialize looks up the labels, the
 * bar and the parent WorldGenScreen only once. UpdateUI and the screen's InitializeProgressPanel
 * call it again, so those lookups exist even if Awake has not run yet. UpdateUI reads the screen's
 * WorldGenData and picks the map stage or the history stage from its progress fraction.
 */
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WorldGenProgressPanel : MonoBehaviour, IFadeable
    {
        TextMeshProUGUI titleLabel;
        TextMeshProUGUI yearLabel;
        Image progressBar;
        WorldGenScreen worldGenScreen;

        /// <summary>
        /// This guard makes repeated Initialize calls do nothing after the first.
        /// </summary>
        bool isInitialized;


        void Awake()
        {
            Initialize();
            gameObject.SetActive(false);
        }

        public void Initialize()
        {
            if (isInitialized) return;

            titleLabel = gameObject.GetChildByCustomTag<TextMeshProUGUI>("Title");
            yearLabel = gameObject.GetChildByCustomTag<TextMeshProUGUI>("Year");
            progressBar = gameObject.GetChildByCustomTag<Image>("ProgressBar");
            worldGenScreen = gameObject.GetParentByCustomTag<WorldGenScreen>("WorldGenScreen");
            isInitialized = true;
        }

        public void OnFadeIn()
        {
            gameObject.SetActive(true);
            // This resets the bar to empty each time the panel fades in.
            SetUI("Generating World", 0f);
        }

        public void UpdateUI()
        {
            Initialize();
            var data = worldGenScreen.data;
            // Written as a negated greater-than test, so a fraction of zero, below zero or NaN all
            // show the map stage.
            if (!(data.GetHistoryGenerationPercentComplete() > 0))
            {
                yearLabel.text = "Generating Map";
                progressBar.fillAmount = 0;
            }
            else
            {
                // Integer division drops part years, so 2.5 years' worth of hours before the end
                // shows as "2 years ago".
                int yearsAgo = (data.SimulationEnd.PureHours - data.currentDate.PureHours) / WorldDate.hoursPerYear;
                SetUI($"Generating History: {yearsAgo} years ago", data.GetHistoryGenerationPercentComplete());
            }
        }

        public void SetUI(string textToDisplay, float percentageComplete)
        {
            yearLabel.text = textToDisplay;
            progressBar.fillAmount = percentageComplete;
        }

        
    }
}
