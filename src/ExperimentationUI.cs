/*
 * Runs the experimentation window. On enable it finds its child widgets by custom tag, wires the
 * five school toggles and two buttons, shows the stamina cost, and computes a success chance. Any
 * toggle change maps the group's active toggle to a school, then recomputes the bonuses and the
 * success text. Confirm starts a screen fade, subscribes ExperimentationActions to the fade's
 * faded-out callback and destroys the window, so the experiment runs later on the fade's schedule.
 * That handler still reads this component's fields. Close only destroys the window.
 */
using UnityEngine.UI;

namespace Archmage {
    using System;
    using Defiance;
    using GameSaveSystems;
    using TMPro;
    using UI;
    using UnityEngine;
    using Utility;

    /// <summary>
    /// This class is used with a prefab to create the ExperimentationUI
    /// </summary>
    public class ExperimentationUI : MonoBehaviour {
#region Instance Members

        /// <summary>
        /// The group's first active toggle decides the school, and no active toggle falls back to
        /// Arcane.
        /// </summary>
        private ToggleGroup schoolGroup;

        private Toggle arcaneToggle;
        private Toggle fireToggle;
        private Toggle iceToggle;
        private Toggle stormToggle;
        private Toggle earthToggle;

        private SchoolSelection schoolSelection;
        private TMP_Text libraryBonusesText;
        private TMP_Text successChanceText;
        private TMP_Text staminaCostText;

        private Button confirmButton;
        private Button closeButton;

        /// <summary>
        /// Percentage points added to the base success chance. UpdateBonuses sets both to zero on
        /// each school change, so the chance equals the base constant.
        /// </summary>
        private float libraryBonus;
        private float schoolBonus;
        private float successChance;
        /// <summary>
        /// Experience range granted when a success teaches no spell.
        /// </summary>
        private Range schoolXpRange;
        
#endregion // Instance Members

#region I: Lifecycle

        /// <summary>
        /// Runs on each enable, so the widgets are looked up and the listeners added again each
        /// time the window is shown.
        /// </summary>
        void OnEnable() {
            this.schoolGroup = this.gameObject.GetChildByCustomTag<ToggleGroup>("School Group");

            this.arcaneToggle  = this.gameObject.GetChildByCustomTag<Toggle>("Arcane Toggle");
            this.fireToggle    = this.gameObject.GetChildByCustomTag<Toggle>("Fire Toggle");
            this.iceToggle     = this.gameObject.GetChildByCustomTag<Toggle>("Ice Toggle");
            this.stormToggle   = this.gameObject.GetChildByCustomTag<Toggle>("Storm Toggle");
            this.earthToggle   = this.gameObject.GetChildByCustomTag<Toggle>("Earth Toggle");

            this.libraryBonusesText   = this.gameObject.GetChildByCustomTag<TMP_Text>("Library Bonuses");
            this.successChanceText    = this.gameObject.GetChildByCustomTag<TMP_Text>("Success Chance");
            this.staminaCostText      = this.gameObject.GetChildByCustomTag<TMP_Text>("Stamina Cost");

            this.confirmButton = this.gameObject.GetChildByCustomTag<Button>("Experiment Button");
            this.closeButton   = this.gameObject.GetChildByCustomTag<Button>("Close Button");

            this.arcaneToggle.onValueChanged.AddListener(this.OnSchoolSelected);
            this.fireToggle.onValueChanged.AddListener(this.OnSchoolSelected);
            this.iceToggle.onValueChanged.AddListener(this.OnSchoolSelected);
            this.stormToggle.onValueChanged.AddListener(this.OnSchoolSelected);
            this.earthToggle.onValueChanged.AddListener(this.OnSchoolSelected);

            this.confirmButton.onClick.AddListener(this.HandleConfirm);
            this.closeButton.onClick.AddListener(this.HandleClose);
            
            this.libraryBonus = 0;
            this.schoolBonus = 0;
            // Both bonuses were just zeroed, so this is the base success constant.
            this.successChance = this.CalculateSuccess();
            this.staminaCostText.text = "Requires " + Tag.Stamina(Constants.experimentationStaminaCost) + " Stamina";
            this.schoolXpRange = new Range(100, 150);

            // Called directly so the school, bonuses and success text match whichever toggle
            // starts active.
            OnSchoolSelected();
        }

        void OnDisable() {
            // Clean up our event handlers.
            this.arcaneToggle.onValueChanged.RemoveListener(this.OnSchoolSelected);
            this.fireToggle.onValueChanged.RemoveListener(this.OnSchoolSelected);
            this.iceToggle.onValueChanged.RemoveListener(this.OnSchoolSelected);
            this.stormToggle.onValueChanged.RemoveListener(this.OnSchoolSelected);
            this.earthToggle.onValueChanged.RemoveListener(this.OnSchoolSelected);
        }

#endregion // I: Lifecycle

#region II: OnSchoolSelected

        /// <summary>
        /// The bool from onValueChanged is ignored. Switching schools fires for both the toggle
        /// turning off and the one turning on, and each call reads the group's current active
        /// toggle. The default value lets OnEnable call it with no argument.
        /// </summary>
        private void OnSchoolSelected(bool selected = true) {
            Toggle activeToggle = this.schoolGroup.GetFirstActiveToggle();

            School school;
            if (activeToggle == this.fireToggle) {
                school = School.Fire;
            } else if (activeToggle == this.iceToggle) {
                school = School.Ice;
            } else if (activeToggle == this.stormToggle) {
                school = School.Storm;
            } else if (activeToggle == this.earthToggle) {
                school = School.Earth;
            } else {
                school = School.Arcane;
            }
            
            // Replaces the previous selection. ExperimentationActions later adds XP through this
            // object.
            this.schoolSelection = SchoolSelection.SchoolSelectionFactory(school);
            
            this.UpdateBonuses();
            this.UpdateSuccessChance();
        }

#endregion // II: OnSchoolSelected

#region III: Button Handlers

        /// <summary>
        /// Stamina is not deducted here. That happens inside ExperimentationActions once the screen
        /// has faded out.
        /// </summary>
        private void HandleConfirm() {
            Game.Instance.screenFadeManager.Fade(3f, 0.5f, new ExperimentationSFE(), null);
            // The experiment itself runs only when the fade manager raises fadedOutCallback.
            Game.Instance.screenFadeManager.fadedOutCallback += this.ExperimentationActions;

            this.Dispose();
        }

        private void HandleClose() {
            this.Dispose();
        }

        /// <summary>
        /// Destroys the whole window object, which runs OnDisable and its toggle listener removal.
        /// </summary>
        private void Dispose() {
            UnityEngine.Object.Destroy(this.gameObject);
        }

#endregion // III: Button Handlers

#region IV: Helper Functions

        /// <summary>
        /// The sum is compared with d100() using &lt;=, so a chance of 50 succeeds on rolls up to
        /// 50.
        /// </summary>
        private float CalculateSuccess() {
            return Constants.experimentationBaseSuccess + this.libraryBonus + this.schoolBonus;
        }

        private void UpdateBonuses() {
            this.libraryBonus = 0;
            this.schoolBonus = 0;

            // The library bonus line is hidden because no library bonus is applied.
            this.libraryBonusesText.gameObject.SetActive(false);
        }
        
        private void UpdateSuccessChance()
        {
            this.successChance = this.CalculateSuccess();

            // N0 formats with no decimals, so a chance of 72.6 shows as 73.
            this.successChanceText.text = Tag.Good(this.successChance.ToString("N0")) + "% Success Chance";
        }
        
        /// <summary>
        /// Deducts stamina and rolls for success. A success rolls again for a spell, and grants
        /// school XP when that roll fails or no spell unlocks. Time then advances and the summary
        /// window opens. Any exception is logged and the screen is faded back in, so the summary is
        /// skipped.
        /// </summary>
        private void ExperimentationActions() {
            try {
                Game.Instance.player.Stamina -= Constants.experimentationStaminaCost;
                var testData = new ExperimentationResultData();
                // Success when the roll is at or below the chance.
                testData.successful      = (utility.d100() <= this.successChance);
                testData.school          = this.schoolSelection;

                if (testData.successful) {
                    ActivityUnlockedSpellData learnedSpell = null;
                    // A second, independent roll. Failing it still counts as a success and falls
                    // through to the XP branch.
                    if (utility.d100() <= Constants.experimentationSpellChance) {
                        // The spell is chosen using the player's level in the stat that matches
                        // the school.
                        var expController = Game.Instance.player.statExp.GetExpController(Game.GetStatFromSchool(testData.school.GetSchool()));
                        learnedSpell = Spells.GetPlayerMagicProgressionManager().UnlockRandomSpellFoprSchool(testData.school.GetSchool().ToString(), expController.GetLevel());
                    }
                    // With no locked spell left for the school and level, the success gives experience instead.
                    if (learnedSpell != null) {
                        var spellTemplate = Spells.GetSpellTemplate(learnedSpell.spellGuid);
                        testData.successMessage = $"Learned Spell {Tag.SchoolOpen(testData.school.GetSchool())}{Tag.School(testData.school.GetSchool())} {spellTemplate.GetName()}{Tag.SchoolClose(testData.school.GetSchool())}!";
                    } else {
                        // A whole amount drawn from schoolXpRange using the shared random source.
                        var xpAmount = this.schoolXpRange.GetRandomInt(utility.random);
                        testData.school.AddXp(xpAmount);
                        testData.successMessage = $"{Tag.School(testData.school.GetSchool())} +{xpAmount} XP!";
                    }
                } 

                // The bonuses are copied for both outcomes so the summary can show them.
                testData.libraryBonus    = this.libraryBonus;
                testData.schoolBonus     = this.schoolBonus;

                // Time advances whatever the outcome: four weeks' worth of hours.
                Game.Instance.PassHours(WorldDate.hoursPerWeek * 4);
                ExperimentationSummaryUI.Create(testData);
            } catch (Exception exception) {
                DLogger.Error(exception.Message);
                Game.Instance.screenFadeManager.FadeIn();
            }
        }
#endregion // IV: Helper Functions


#region V: Static Helper Functions

        /// <summary>
        /// Instantiates the window prefab under the shared window container. OnEnable then does all
        /// the setup.
        /// </summary>
        public static ExperimentationUI Create() {
            return ResourceLoader.GetPrefabInstance<ExperimentationUI>(WindowContainer.Get(), "UI/Windows/WindowExperimentation");
        }
#endregion // V: Static Helper Functions
    }
}
