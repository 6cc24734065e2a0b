/*
 * Drives an interactive portrait preview: UI controls set the seed, character id, sex and
 * variation, emotion, age and silhouette, and each change regenerates the portrait. Awake fills
 * the variation dropdown and subscribes handlers, Start draws a random seed and id, and
 * GenerateCustom hands the current settings to PortraitGenerator's debug entry point with this
 * object's own noise, independent of the player's.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SquirrelNoise5;
using Defiance;
using System;
using Archmage.Bard.Shared;

namespace Archmage {
    public class PortraitTest : MonoBehaviour
    {        
        [GetByTag("Age Text")] public TMP_Text ageText;
        [GetByTag("Portrait Image")] public CharacterPortraitImage portrait;
        [GetByTag("Generate Random")] public Button generateRandom;
        [GetByTag("Variation Dropdown")] public TMP_Dropdown variationDropdown;
        [GetByTag("Emotion Dropdown")] public TMP_Dropdown emotionDropdown;
        [GetByTag("Silhouette")] public Toggle toggleIsSilhouette;
        [GetByTag("SilhouetteFadeIn")] public Button buttonSilhouetteFadeIn;
        [GetByTag("Seed")] public TMP_InputField inputSeed;
        [GetByTag("CharacterId")] public TMP_InputField inputCharacterId;

        int age = 20;
        Emotion emotion;
        /// <summary>
        /// Defaults expect a male head variation with id 1 in the settings until a dropdown choice
        /// replaces them.
        /// </summary>
        bool isMale = true;
        int variationId = 1;

        string seed;
        bool isSilhouette;
        RandomSquirrelNoise randomSquirrelNoise;
        int characterId;
        /// <summary>
        /// Set while GenerateNewRandom writes to the input fields, so their change events do not
        /// regenerate midway.
        /// </summary>
        bool ignoreInputUpdates;
        void Awake()
        {
            variationDropdown.options.Clear();
            // Entries read "M" or "F" plus the id; PortraitTypeUpdated parses that format back, so
            // both must change together.
            foreach (var id in PortraitGenerator.DebugGetVariationIds(true))
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();                
                option.text = string.Format("M{0}", id);
                variationDropdown.options.Add(option);
            }
            foreach (var id in PortraitGenerator.DebugGetVariationIds(false))
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
                option.text = string.Format("F{0}", id);
                variationDropdown.options.Add(option);
            }

            generateRandom.onClick.AddListener(GenerateNewRandom);
            toggleIsSilhouette.onValueChanged.AddListener(OnSilhouetteToggled);
            variationDropdown.onValueChanged.AddListener(PortraitTypeUpdated);
            emotionDropdown.onValueChanged.AddListener(EmotionUpdated);
            buttonSilhouetteFadeIn.onClick.AddListener(portrait.FadeInPortrait);
            inputSeed.onValueChanged.AddListener(SeedUpdated);
            inputCharacterId.onValueChanged.AddListener(CharacterIdUpdated);
        }

        void Start()
        {
            GenerateNewRandom();
        }

        public void AgeUpdated(float age)
        {
            if (ignoreInputUpdates)
                return;

            // A slider value of 20.7 is truncated to 20.
            this.age = (int)age;
            ageText.SetText("Age: " + this.age);
            portrait.UpdateToAgeAndEmotion(this.age, this.emotion, GenerateCustom);
        }

        public void EmotionUpdated(int index)
        {
            if (ignoreInputUpdates)
                return;

            // Option text must match an Emotion name exactly, such as "Happy", or Enum.Parse
            // throws.
            emotion = (Emotion)Enum.Parse(typeof(Emotion), emotionDropdown.options[index].text);
            portrait.UpdateToAgeAndEmotion(age, emotion, GenerateCustom);
        }

        public void SeedUpdated(string text)
        {
            if (ignoreInputUpdates)
                return;

            seed = text;
            // Each edit builds a new noise generator from the raw text.
            randomSquirrelNoise = new RandomSquirrelNoise(seed);
            GenerateFromSettings();
        }

        public void CharacterIdUpdated(string text)
        {
            if (ignoreInputUpdates)
                return;

            characterId = utility.ParseIntSafely(text.Trim());
            GenerateFromSettings();
        }

        public void OnSilhouetteToggled(bool isEnabled)
        {
            // Unlike the other handlers, this one does not check ignoreInputUpdates.
            isSilhouette = isEnabled;
            GenerateFromSettings();
        }

        public void PortraitTypeUpdated(int selection)
        {
            if (ignoreInputUpdates)
                return;

            var data = variationDropdown.options[selection].text;
            // Text "F12" gives id 12 and female; only the first character decides the sex.
            variationId = utility.ParseIntSafely(data.Substring(1));
            isMale = data[0] == 'M';

            GenerateFromSettings();
        }

        void GenerateNewRandom()
        {
            // The flag is raised before setting the input texts and lowered only after generating,
            // so the portrait is built once.
            ignoreInputUpdates = true;
            seed = utility.RandomInt().ToString();
            inputSeed.text = seed;
            randomSquirrelNoise = new RandomSquirrelNoise(seed);

            characterId = utility.RandomInt();
            inputCharacterId.text = characterId.ToString();

            GenerateFromSettings();
            ignoreInputUpdates = false;
        }

        void GenerateFromSettings()
        {
            portrait.isSilhouette = isSilhouette;
            // Passes GenerateCustom itself, so data is built from whatever the fields hold when it
            // is invoked.
            portrait.UpdateToAgeAndEmotion(age, emotion, GenerateCustom);
        }

        PortraitDisplayData GenerateCustom()
        {
            return PortraitGenerator.DebugGenerateFromData(randomSquirrelNoise, characterId, isMale, variationId);
        }
    }
}
