/*
 * Shows a summary of a spell's effect on a location when a ShowWorldCastSummary message arrives
 * while the component is enabled. Each section panel is shown or hidden from its matching result
 * field, destroyed buildings may clone extra panels, and the result's town defense callback is
 * kept until Continue. Continue removes the clones, hides the summary and button, and runs that
 * callback once.
 */
using Defiance;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WorldCastSummaryUI : MonoBehaviour
    {
        private GameObject summaryPanel;
        private GameObject stealthPanel;
        private GameObject dispelPanel;
        private GameObject townDefensePanel;
        private GameObject militaryPanel;
        private GameObject buildingPanel;
        private GameObject populationPanel;
        private GameObject economyPanel;
        private GameObject unrestPanel;
        private GameObject otherInfoPanel;
        private TMP_Text spellText;
        private TMP_Text stealthText;
        private TMP_Text militaryText;
        private TMP_Text buildingText;
        private TMP_Text populationText;
        private TMP_Text economyText;
        private TMP_Text unrestText;
        private TMP_Text otherInfoText;
        private Image spellImageLeft;
        private Image spellImageRight;
        private Image stealthImage;
        private Button continueButton;

        /// <summary>
        /// Building panels cloned for the current summary; they are destroyed on Continue so clones
        /// from one summary do not carry into the next.
        /// </summary>
        private List<GameObject> extraPanels = new List<GameObject>();
        /// <summary>
        /// At most this many buildings are shown by name; beyond that, one extra panel gives a
        /// count of the rest.
        /// </summary>
        private const int maxBuildingPanels = 3;

        private Action closeSummaryCallback;

        private void Awake()
        {
            // All panels, texts, images and the button are looked up once by custom tag under this
            // object.
            summaryPanel = gameObject.GetChildByCustomTag("World Cast Summary Panel");
            stealthPanel = gameObject.GetChildByCustomTag("Stealth Panel");
            dispelPanel = gameObject.GetChildByCustomTag("Dispel Panel");
            townDefensePanel = gameObject.GetChildByCustomTag("Town Defense Panel");
            militaryPanel = gameObject.GetChildByCustomTag("Military Panel");
            buildingPanel = gameObject.GetChildByCustomTag("Building Panel");
            populationPanel = gameObject.GetChildByCustomTag("Population Panel");
            economyPanel = gameObject.GetChildByCustomTag("Economy Panel");
            unrestPanel = gameObject.GetChildByCustomTag("Unrest Panel");
            otherInfoPanel = gameObject.GetChildByCustomTag("Other Info Panel");
            spellText = gameObject.GetChildByCustomTag<TMP_Text>("Spell Text");
            stealthText = gameObject.GetChildByCustomTag<TMP_Text>("Stealth Text");
            militaryText = gameObject.GetChildByCustomTag<TMP_Text>("Military Text");
            buildingText = gameObject.GetChildByCustomTag<TMP_Text>("Building Text");
            populationText = gameObject.GetChildByCustomTag<TMP_Text>("Population Text");
            economyText = gameObject.GetChildByCustomTag<TMP_Text>("Economy Text");
            unrestText = gameObject.GetChildByCustomTag<TMP_Text>("Unrest Text");
            otherInfoText = gameObject.GetChildByCustomTag<TMP_Text>("Other Info Text");
            spellImageLeft = gameObject.GetChildByCustomTag<Image>("Spell Image Left");
            spellImageRight = gameObject.GetChildByCustomTag<Image>("Spell Image Right");
            stealthImage = gameObject.GetChildByCustomTag<Image>("Stealth Image");
            continueButton = gameObject.GetChildByCustomTag<Button>("Continue Button");
            continueButton.onClick.AddListener(HandleContinue);
        }

        private void OnEnable()
        {
            // Paired with OnDisable so the handler is registered only while the component is
            // enabled.
            Messenger<WorldCastResultData>.AddListener(Events.ShowWorldCastSummary, ShowDisplay);
        }

        private void OnDisable()
        {
            Messenger<WorldCastResultData>.RemoveListener(Events.ShowWorldCastSummary, ShowDisplay);
        }

        private void HandleContinue()
        {
            // Clones are destroyed and the list emptied so the next summary starts from the
            // template panel alone.
            for (int i = extraPanels.Count - 1; i >= 0; i--)
            {
                Destroy(extraPanels[i]);
            }
            extraPanels.Clear();

            summaryPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);
            closeSummaryCallback?.Invoke();
            // Cleared after use so a second Continue cannot run the callback again.
            closeSummaryCallback = null;
        }

        private void ShowDisplay(WorldCastResultData data)
        {
            DisplaySpell(data);
            DisplayStealth(data);
            DisplayDispel(data);
            DisplayTownDefense(data);
            DisplayMilitary(data);
            DisplayBuilding(data);
            DisplayPopulation(data);
            DisplayEconomy(data);
            DisplayUnrest(data);
            DisplayOtherInfo(data);

            summaryPanel.SetActive(true);
            continueButton.gameObject.SetActive(true);
            // Overwrites any callback stored earlier; with a null callback Continue only closes
            // the window.
            closeSummaryCallback = data.townDefenseCallback;
        }

        private void DisplaySpell(WorldCastResultData data)
        {
            spellText.text = $"You cast {data.spellCast.GetName()} at\n{data.targetLocation}";
            // One icon fills both spell images.
            Sprite sprite = SpriteCache.GetIcon(data.spellCast.icon);
            spellImageLeft.sprite = sprite;
            spellImageRight.sprite = sprite;
        }

        private void DisplayStealth(WorldCastResultData data)
        {
            // The stealth outcome shows only when stealth was attempted; success and failure load
            // different icons from Resources.
            if (!data.stealthUsed)
            {
                stealthPanel.SetActive(false);
                return;
            }

            stealthPanel.SetActive(true);
            if (data.stealthSuccess)
            {
                stealthText.text = "Stealth Successful!";
                stealthImage.sprite = Resources.Load<Sprite>("Textures/icons/athletics");
            }
            else
            {
                stealthText.text = "Stealth Failed!";
                stealthImage.sprite = Resources.Load<Sprite>("Textures/icons/fist");
            }
        }

        private void DisplayDispel(WorldCastResultData data)
        {
            // Dispel has no text; the panel is shown or hidden solely from the dispeled flag.
            dispelPanel.SetActive(data.dispeled);
        }

        private void DisplayTownDefense(WorldCastResultData data)
        {
            // The town defense panel appears whenever a callback is present, and that same
            // callback runs on Continue.
            townDefensePanel.SetActive(data.townDefenseCallback != null);
        }

        private void DisplayMilitary(WorldCastResultData data)
        {
            // Zero or negative damage hides the panel; N0 prints the float as a whole number with
            // group separators.
            if (data.militaryDamage <= 0f)
            {
                militaryPanel.SetActive(false);
                return;
            }

            militaryPanel.SetActive(true);
            militaryText.text = $"{data.targetLocation}'s military was reduced by {data.militaryDamage:N0}";
        }

        private void DisplayBuilding(WorldCastResultData data)
        {
            // A null or empty list hides the building panel and adds no clones.
            if (data.buildingsDestroyed == null || data.buildingsDestroyed.Count == 0)
            {
                buildingPanel.SetActive(false);
                return;
            }

            buildingPanel.SetActive(true);
            // The first building goes into the template panel itself, which was just activated, so
            // the clones made below start active too.
            buildingText.text = $"{data.buildingsDestroyed[0]} was destroyed";

            // Clones cover indices 1 up to min(count, 3) - 1 and sit right after the template by
            // sibling index. With 5 buildings the template shows item 0, clones show items 1 and
            // 2, and the count panel below reports the remaining 2.
            for (int i = 1; i < Mathf.Min(data.buildingsDestroyed.Count, maxBuildingPanels); i++)
            {
                // Each copy is parented under the summary panel and gets its own Building Text set
                // for its entry.
                GameObject newBuildingPanel = Instantiate(buildingPanel, summaryPanel.transform);
                extraPanels.Add(newBuildingPanel);
                int panelSiblingIndex = buildingPanel.transform.GetSiblingIndex();
                newBuildingPanel.transform.SetSiblingIndex(panelSiblingIndex + i);
                newBuildingPanel.GetChildByCustomTags<TMP_Text>("Building Text").text = $"{data.buildingsDestroyed[i]} was destroyed";
            }

            if (data.buildingsDestroyed.Count > maxBuildingPanels)
            {
                GameObject newBuildingPanel = Instantiate(buildingPanel, summaryPanel.transform);
                extraPanels.Add(newBuildingPanel);
                int panelSiblingIndex = buildingPanel.transform.GetSiblingIndex();
                // The count panel goes at template index + 3, after the named clones.
                newBuildingPanel.transform.SetSiblingIndex(panelSiblingIndex + maxBuildingPanels);
                TMP_Text newBuildingText = newBuildingPanel.GetChildByCustomTags<TMP_Text>("Building Text");
                // Only entries past the first three are counted; with exactly three buildings no
                // count panel is added.
                int remainingBuildings = data.buildingsDestroyed.Count - maxBuildingPanels;
                newBuildingText.text = $"{remainingBuildings} other {utility.Pluralize("building", remainingBuildings)} {utility.Pluralize("was", remainingBuildings)} destroyed";
            }
        }

        private void DisplayPopulation(WorldCastResultData data)
        {
            // As with military and economy, any value of zero or below hides the panel.
            if (data.populationDamage <= 0f)
            {
                populationPanel.SetActive(false);
                return;
            }

            populationPanel.SetActive(true);
            populationText.text = $"{data.populationDamage:N0} people were slain";
        }

        private void DisplayEconomy(WorldCastResultData data)
        {
            if (data.economyDamage <= 0f)
            {
                economyPanel.SetActive(false);
                return;
            }

            economyPanel.SetActive(true);
            economyText.text = $"{data.targetLocation}'s economy was reduced by {data.economyDamage:N0}";
        }

        private void DisplayUnrest(WorldCastResultData data)
        {
            // Unrest of zero or below hides the panel whatever the duration.
            if (data.unrestCaused <= 0f)
            {
                unrestPanel.SetActive(false);
                return;
            }

            unrestPanel.SetActive(true);
            // A duration of exactly zero drops the hours clause; any other value, negative
            // included, is printed as hours.
            if (data.unrestDuration == 0)
            {
                unrestText.text = $"Citizen unrest will increase by {data.unrestCaused:N0}";
            }
            else
            {
                unrestText.text = $"Citizen unrest will increase by {data.unrestCaused:N0} over {data.unrestDuration:N0} hours";
            }
        }

        private void DisplayOtherInfo(WorldCastResultData data)
        {
            // Null, empty or whitespace-only text hides the panel.
            if (string.IsNullOrWhiteSpace(data.otherInfo))
            {
                otherInfoPanel.SetActive(false);
                return;
            }

            otherInfoPanel.SetActive(true);
            otherInfoText.text = data.otherInfo;
        }
    }
}
