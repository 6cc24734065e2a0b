/*
 * A prefab-backed button that stands for either a character or a portrait file path. Each Create
 * overload instantiates the same prefab and calls the matching Initialize, which fills the
 * portrait image and stores one reference while setting the other to null. A click packs both
 * fields into a PayloadOnClick and raises OnButtonClick, so listeners can tell the two kinds apart
 * by which field is non-null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Defiance;
using Archmage.GameSaveSystems;

namespace Archmage {
    public class InputButtonFile : MonoBehaviour {
        /// <summary>
        /// Only one of these two fields is set at a time, depending on which Initialize ran.
        /// </summary>
        [System.NonSerialized] private string filePath;
        [System.NonSerialized] private Character characterReference;
        public event Action<PayloadOnClick> OnButtonClick;

        [GetByTag("Button")]
        [SerializeField]
        private Button button;

        [GetByTag("CharacterPortrait")]
        [SerializeField]
        private CharacterPortraitImage image;

        private void Awake() {
            button.onClick.AddListener(OnUnityButtonClick);
        }

        /// <summary>
        /// Links the portrait to the live character.
        /// </summary>
        private void Initialize(Character character) {
            filePath            = null;      
            characterReference  = character; 
            image.ConnectToCharacter(character);
        }

        /// <summary>
        /// Shows the image found at the file path in place of a character portrait.
        /// </summary>
        private void Initialize(string filePath) {
            this.filePath       = filePath;  
            characterReference  = null;      
            image.ShowPortraitOverride(filePath);
        }

        private void OnUnityButtonClick() {
            // The payload is a struct, so each listener receives its own copy of the values.
            PayloadOnClick payload = default;
            payload.filePath = filePath;
            payload.characterReference = characterReference;

            OnButtonClick?.Invoke(payload);
        }

        #region Factory Methods

        public static InputButtonFile Create(Transform transform, Character character) {
            var instance = ResourceLoader.GetPrefabInstance<InputButtonFile>(transform, "UI/Windows/CustomPlayerPortraitItems/InputButtonFile");
            instance.Initialize(character);
            return instance;
        }

        public static InputButtonFile Create(Transform transform, string filePath) {
            var instance = ResourceLoader.GetPrefabInstance<InputButtonFile>(transform, "UI/Windows/CustomPlayerPortraitItems/InputButtonFile");
            instance.Initialize(filePath);
            return instance;
        }

        #endregion

        /// <summary>
        /// Carries either a file path or a character, whichever the button was created with.
        /// </summary>
        public struct PayloadOnClick {
            public string filePath;
            public Character characterReference;
        }
    }
}
