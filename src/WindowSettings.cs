/*
 * Builds and drives the in-game settings window, which reads current values from
 * ApplicationMaster, shows them on dropdowns, toggles and sliders, and writes every change
 * straight back to ApplicationMaster.Instance.Settings, saving on each change. Create instantiates
 * the prefab and calls Initialize, which sets the static instance, wraps each slider in a
 * SliderData, fills the controls, applies the stored quality level and opens the "GamePanel" tab.
 * Each UI callback sets one setting and calls Save, so there is no pending state and cancel and
 * confirm both just close the window. Close clears the static instance before destroying the
 * object.
 */
using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Archmage.GameSaveSystems;

namespace Archmage
{
    /// <summary>
    /// Only one window is tracked at a time: Initialize sets the static instance and Close clears
    /// it.
    /// </summary>
    public class WindowSettings : MonoBehaviour
    {
        [SerializeField] [GetByTag("Panel")] Transform panel;
        public TMP_Dropdown resolutionPicker;
        public TMP_Dropdown qualityPicker;
        public Toggle fullscreenToggle;
        public Toggle ambientOcclusionToggle;
        protected SliderData sliderTextScaling;
        protected SliderData sliderGameSpeed;
        protected SliderData sliderFramerate;
        protected SliderData sliderMasterVolume;
        protected SliderData sliderMusicVolume;
        protected SliderData sliderEffectsVolume;
        protected SliderData sliderNPCVoiceVolume;
        protected SliderData sliderNarratorVolume;
        public Toggle realDiceRollsToggle;
        public Toggle tutorial;
        public Toggle autosave;
        public Toggle doAutoEat;
        public Toggle alwaysHighlightSearchables;
        public Toggle vsync;
        public Toggle menuShortcuts;
        public Toggle screenShake;
        public Toggle verboseLog;
        public Toggle altKeyDungeonHighlightSearchables;
        public Toggle altKeyDungeonMouseLook;
        /// <summary>
        /// Each object here is shown only while Game.Exists is true when the window opens; it is
        /// not rechecked later.
        /// </summary>
        public GameObject[] onlyAvailableInGame;

        /// <summary>
        /// Set by Initialize and reset to null by Close, so it is non-null only while a window made
        /// through Create is alive.
        /// </summary>
        public static WindowSettings instance = null;
        public bool IsOpen => gameObject.activeInHierarchy;
        
        /// <summary>
        /// The sliders must be built before RefreshSettingsPane, because it calls Update on each of
        /// them. Filling the sliders may fire their listeners, which write the same values back to
        /// ApplicationMaster.
        /// </summary>
        void Initialize()
        {
            instance = this;
            // Each onUpdate lambda stores the slider value and returns what ApplicationMaster then
            // reports, so the slider and label show the stored value rather than the raw drag
            // value. For example, 125.6 is stored as 125 and shown as "125%".
            sliderTextScaling = CreateSliderData("SliderTextScaling", (value) => $"{(int)value}%", (value) => { ApplicationMaster.Instance.TextScaling = (int)value; return ApplicationMaster.Instance.TextScaling; } );
            // The framerate slider value is passed to SetFramerateSetting, and the slider is then
            // set to GetFramerate(), the value ApplicationMaster reports back.
            sliderFramerate = CreateSliderData("SliderFramerate", ApplicationMaster.Instance.GetFramerateDescription, (value) => { ApplicationMaster.Instance.SetFramerateSetting(value); return ApplicationMaster.Instance.GetFramerate(); } );
            sliderMasterVolume = CreateSliderData("SliderMasterVolume", PercentToDisplay, (value) => { ApplicationMaster.Instance.MasterVolume = value; return ApplicationMaster.Instance.MasterVolume; });
            sliderMusicVolume = CreateSliderData("SliderMusicVolume", PercentToDisplay, (value) => { ApplicationMaster.Instance.MusicVolume = value; return ApplicationMaster.Instance.MusicVolume; });
            sliderEffectsVolume = CreateSliderData("SliderEffectsVolume", PercentToDisplay, (value) => { ApplicationMaster.Instance.FXVolume = value; return ApplicationMaster.Instance.FXVolume; });
            sliderNPCVoiceVolume = CreateSliderData("SliderNPCVoiceVolume", PercentToDisplay, (value) => { ApplicationMaster.Instance.NPCVoiceVolume = value; return ApplicationMaster.Instance.NPCVoiceVolume; });
            sliderNarratorVolume = CreateSliderData("SliderNarratorVolume", PercentToDisplay, (value) => { ApplicationMaster.Instance.NarratorVolume = value; return ApplicationMaster.Instance.NarratorVolume; });
            sliderGameSpeed = CreateSliderData("SliderGameSpeed", (value) => $"{ (int)value }%", (value) => { ApplicationMaster.Instance.GameSpeed = (int)value; return ApplicationMaster.Instance.GameSpeed; } );

            RefreshSettingsPane();
            ApplySettings();
            // ShowPanel hides every other "Panel" child, so the window always opens on this tab.
            ShowPanel("GamePanel");

            var inGame = Game.Exists;
            foreach(var gameObject in onlyAvailableInGame)
            {
                gameObject.SetActive(inGame);
            }
        }

        /// <summary>
        /// Looks up the child marked with the given custom tag and hands it to SliderData, which
        /// finds the Slider and label text under it.
        /// </summary>
        SliderData CreateSliderData(string tag, Func<float, string> getTextDisplay, Func<float, float> onUpdate)
        {
            return new SliderData(gameObject.GetChildByCustomTag<Transform>(tag), getTextDisplay, onUpdate);
        }

        /// <summary>
        /// Volumes are 0–1 fractions, and the cast truncates: 0.75 shows "75%" and 0.999 shows
        /// "99%".
        /// </summary>
        private string PercentToDisplay(float value)
        {
            return $"{(int)(value * 100)}%";
        }

        void Close()
        {
            instance = null;
            Destroy(gameObject);
        }

        public void SaveWithoutQuitting()
        {
            Game.Instance.TrySaveWithoutQuitting();
        }

        public void SaveAndQuit()
        {
            // Destroy in Unity runs at the end of the frame, so the save call below still runs
            // after ConfirmSettings closes the window.
            ConfirmSettings();
            Game.Instance.TrySaveAndQuit();
        }

        public void Quit()
        {
            Game.Instance.QuitWithoutSaving(null);
        }

        public void OpenBugReportWindow()
        {
            WindowBugReport.Create();
        }

        public void OpenArchopedia()
        {
            FindObjectOfType<WindowArchopedia>(true).Open();
        }

        /// <summary>
        /// Only children whose names contain "Panel" are changed, and only the exact name match is
        /// turned on. Other children keep their state, and an unknown name hides every panel.
        /// </summary>
        public void ShowPanel(string panelName)
        {
            for (int i = 0, i_max = panel.childCount; i < i_max; i++)
            {
                var child = panel.GetChild(i).gameObject;
                if (child.name.Contains("Panel"))
                {
                    var activate = panelName == child.name;
                    child.SetActive(activate);
                }
            }
        }

        /// <summary>
        /// The quality and resolution pickers are refreshed before the toggle check, so they are
        /// filled even when that check returns early.
        /// </summary>
        void RefreshSettingsPane()
        {
            RefreshQualityPicker();
            RefreshResolutionPicker();

            if(fullscreenToggle == null && ambientOcclusionToggle == null && realDiceRollsToggle == null)
            {
                ErrorMessage.LogError("Settings Panel toggles are missing.");
                return;
            }

            sliderTextScaling.Update(ApplicationMaster.Instance.TextScaling);

            sliderFramerate.Update(ApplicationMaster.Instance.GetFramerate());
            sliderGameSpeed.Update(ApplicationMaster.Instance.Settings.gameSpeedPercentage);

            sliderMasterVolume.Update(ApplicationMaster.Instance.MasterVolume);
            sliderMusicVolume.Update(ApplicationMaster.Instance.MusicVolume);
            sliderEffectsVolume.Update(ApplicationMaster.Instance.FXVolume);
            sliderNPCVoiceVolume.Update(ApplicationMaster.Instance.NPCVoiceVolume);
            sliderNarratorVolume.Update(ApplicationMaster.Instance.NarratorVolume);

            fullscreenToggle.isOn = ApplicationMaster.Instance.Settings.isFullscreen;
            ambientOcclusionToggle.isOn = ApplicationMaster.Instance.Settings.usingAmbientOcclusion;
            realDiceRollsToggle.isOn = ApplicationMaster.Instance.Settings.rollRealDice;
            autosave.isOn = ApplicationMaster.Instance.Settings.autosave;
            doAutoEat.isOn = ApplicationMaster.Instance.Settings.doAutoEat;
            alwaysHighlightSearchables.isOn = ApplicationMaster.Instance.Settings.alwaysHighlightSearchables;
            // Also reapplies and saves the current framerate, not just the display.
            FramerateChanged(ApplicationMaster.Instance.GetFramerate());
            vsync.isOn = ApplicationMaster.Instance.Settings.vsync;
            tutorial.isOn = ApplicationMaster.Instance.Settings.showTutorials;
            screenShake.isOn = ApplicationMaster.Instance.Settings.doScreenShake;
            altKeyDungeonHighlightSearchables.isOn = ApplicationMaster.Instance.Settings.altKeyDungeonHighlightSearchables;
            altKeyDungeonMouseLook.isOn = ApplicationMaster.Instance.Settings.altKeyDungeonMouseLook;
            verboseLog.isOn = ApplicationMaster.Instance.Settings.verboseLog;
            menuShortcuts.isOn = ApplicationMaster.Instance.Settings.useMenuShortcuts;
        }

        void ApplySettings()
        {
            // Uses the name stored in settings, which RefreshQualityPicker has already filled in
            // when it was empty.
            QualitySettings.SetQualityLevel(QualitySettings.names.ToList().IndexOf(ApplicationMaster.Instance.Settings.qualityLevel));
        }
        
        public void CancelSettings()
        {
            Close();
        }

        public void ConfirmSettings()
        {
            Close();
        }

        /// <summary>
        /// The flag is saved before ResetResolution, so the reset uses the new fullscreen value.
        /// </summary>
        public void ToggleFullscreen(bool enabled)
        {
            ApplicationMaster.Instance.Settings.isFullscreen = enabled;
            ApplicationMaster.Instance.Settings.Save();
            ApplicationMaster.Instance.ResetResolution();
        }
        
        /// <summary>
        /// The change is applied at once only when a HUD exists and its current scene is a dungeon.
        /// Otherwise it is only stored.
        /// </summary>
        public void ToggleAmbientOcclusion(bool enabled)
        {
            ApplicationMaster.Instance.Settings.usingAmbientOcclusion = enabled;            
            if(HUDController.Instance != null)
            {
                if (HUDController.Instance.currentScene is SceneDungeon dungeon)
                {
                    dungeon.SetAmbientOcclusion();
                }
            }
            ApplicationMaster.Instance.Settings.Save();
        }

        public void ToggleVSync(bool enabled)
        {
            ApplicationMaster.Instance.Settings.vsync = enabled;
            ApplicationMaster.Instance.Settings.Save();
            ApplicationMaster.Instance.SetVSync();
        }

        /// <summary>
        /// An empty stored name is replaced by the name of Unity's current level, and a name
        /// missing from QualitySettings.names falls back to index 0. For example, a stored name
        /// third in the list gives index 2, and if Unity is on another level it is switched to
        /// level 2.
        /// </summary>
        public void RefreshQualityPicker()
        {
            var qualitySettings = QualitySettings.names.ToList();
            if(ApplicationMaster.Instance.Settings.qualityLevel == "")
            {
                ApplicationMaster.Instance.Settings.qualityLevel = qualitySettings[QualitySettings.GetQualityLevel()];
            }
            var index = qualitySettings.IndexOf(ApplicationMaster.Instance.Settings.qualityLevel);
            if(index == -1)
            {
                index = 0;
            }
            if(index != QualitySettings.GetQualityLevel())
            {
                QualitySettings.SetQualityLevel(index, true); 
            }


            qualityPicker.ClearOptions();
            qualityPicker.AddOptions(qualitySettings);
            qualityPicker.value = index;
            qualityPicker.RefreshShownValue();
        }

        /// <summary>
        /// The dropdown index matches QualitySettings.names, because RefreshQualityPicker filled
        /// the options from that list in that order.
        /// </summary>
        public void OnQualityLevelSelected(int index)
        {
            QualitySettings.SetQualityLevel(index, true);
            ApplicationMaster.Instance.Settings.qualityLevel = QualitySettings.names[index];
            ApplicationMaster.Instance.Settings.Save();
        }

        /// <summary>
        /// The picker's selected index is the position of the stored resolution string in the
        /// freshly built option list.
        /// </summary>
        public void RefreshResolutionPicker()
        {
            var strings = GetResolutionOptions();
            resolutionPicker.ClearOptions();
            resolutionPicker.AddOptions(strings);
            resolutionPicker.value = strings.IndexOf(ApplicationMaster.Instance.Settings.resolution);
            resolutionPicker.RefreshShownValue();
        }

        /// <summary>
        /// The options are rebuilt from SupportedResolutions on each call, so the index only
        /// matches if that list is unchanged since the picker was filled.
        /// </summary>
        public void OnResolutionChanged(int index)
        {
            var res = GetResolutionOptions()[index];
            ApplicationMaster.Instance.SetResolution(res);
        }
        
        /// <summary>
        /// Applies whatever resolution the dropdown currently shows, using the same index lookup as
        /// OnResolutionChanged.
        /// </summary>
        public void OnConfirmPressed()
        {
            var res = GetResolutionOptions()[resolutionPicker.value];
            ApplicationMaster.Instance.SetResolution(res);
        }
        
        /// <summary>
        /// Each supported resolution becomes a string through ResolutionToString. The same strings
        /// are used for the picker options and for matching the stored setting.
        /// </summary>
        List<string> GetResolutionOptions()
        {
            return ApplicationMaster.Instance.SupportedResolutions.Select(r => ApplicationMaster.ResolutionToString(r)).ToList();
        }

        /// <summary>
        /// Like the other *Clicked handlers, this reads the toggle's current isOn rather than an
        /// event argument, then saves at once.
        /// </summary>
        public void RollDiceClicked()
        {
            ApplicationMaster.Instance.Settings.rollRealDice = realDiceRollsToggle.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void AutosaveClicked()
        {
            ApplicationMaster.Instance.Settings.autosave = autosave.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void AutoEatClicked()
        {
            ApplicationMaster.Instance.Settings.doAutoEat = doAutoEat.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void AlwaysHighlightSearchablesClicked()
        {
            ApplicationMaster.Instance.Settings.alwaysHighlightSearchables = alwaysHighlightSearchables.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void FramerateChanged(float newValue)
        {
            ApplicationMaster.Instance.SetFramerateSetting(newValue);
            ApplicationMaster.Instance.Settings.Save();
        }

        public void TutorialClicked()
        {
            ApplicationMaster.Instance.Settings.showTutorials = tutorial.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void AltDungeonHighlightSearchablesClicked()
        {
            ApplicationMaster.Instance.Settings.altKeyDungeonHighlightSearchables = altKeyDungeonHighlightSearchables.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void AltDungeonMouselookClicked()
        {
            ApplicationMaster.Instance.Settings.altKeyDungeonMouseLook = altKeyDungeonMouseLook.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        public void ScreenShakeClicked()
        {
            ApplicationMaster.Instance.Settings.doScreenShake = screenShake.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        /// <summary>
        /// Saves the settings without changing any field.
        /// </summary>
        public void ErrorNotificationsClicked()
        {
            ApplicationMaster.Instance.Settings.Save();
        }

        public void VerboseLogClicked()
        {
            ApplicationMaster.Instance.Settings.verboseLog = verboseLog.isOn;
            ApplicationMaster.Instance.Settings.Save();
        }

        /// <summary>
        /// Besides saving, it queues a side-menu update and broadcasts an encounter-menu refresh,
        /// so menus already on screen pick up the shortcut change.
        /// </summary>
        public void MenuShortcutsClicked()
        {
            ApplicationMaster.Instance.Settings.useMenuShortcuts = menuShortcuts.isOn;
            ApplicationMaster.Instance.Settings.Save();
            HUDController.QueueUpdates(UIUpdate.SideMenu);
            Messenger.Broadcast(Events.EncounterMenuRefresh);
        }

        public void WishList()
        {
            Application.OpenURL(TitleScreen.urlWishlist);
        }

        /// <summary>
        /// The prefab is created with no parent and then initialized. Callers get the ready window
        /// and can reach it through instance until it closes.
        /// </summary>
        public static WindowSettings Create()
        {
            var windowSettings = ResourceLoader.GetPrefabInstance<WindowSettings>(null, "UI/Windows/WindowSettings");
            windowSettings.Initialize();
            return windowSettings;
        }

        // classes
        protected class SliderData
        {
            Slider slider;
            TMP_Text tmpText;

            Func<float, string> getLabelText;
            string DefaultGetLabelText(float value) => value.ToString();
            
            /// <summary>
            /// If the slider or label is missing, the constructor logs an error and returns before
            /// adding the listener or setting getLabelText. The null checks in Update keep the
            /// unset getLabelText from ever being called.
            /// </summary>
            public SliderData(Transform sliderParent, Func<float, string> getLabelText, Func<float, float> onUpdate)
            {
                slider = sliderParent.GetComponentInChildren<Slider>(true);
                tmpText = sliderParent.gameObject.GetChildByCustomTag<TMP_Text>("Text");

                if (slider == null)
                {
                    ErrorMessage.LogError($"Slider for {sliderParent.GetHierarchyAsString()} is null");
                    return;
                }
                if (tmpText == null)
                {
                    ErrorMessage.LogError($"Slider Text object for {sliderParent.GetHierarchyAsString()} is null");
                    return;
                }
                
                // Setting slider.value inside Update can fire this listener again. The re-entry
                // ends once onUpdate returns the value the slider already holds.
                slider.onValueChanged.AddListener((value) =>
                {
                    value = onUpdate.Invoke(value);
                    Update(value);
                });

                // A null formatter falls back to value.ToString(), so 0.5 would show "0.5".
                if (getLabelText == null)
                {
                    this.getLabelText = DefaultGetLabelText;
                }
                else
                {
                    this.getLabelText = getLabelText;
                }
            }

            public void Update(float value)
            {
                if (slider == null) { return; }
                if (tmpText == null) { return; }

                // The comparison avoids setting the slider, and so firing its listener, when the
                // value has not changed.
                if (slider.value != value)
                {
                    slider.value = value;
                }

                tmpText.text = getLabelText(value);
            }
        }
    }
}
