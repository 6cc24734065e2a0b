/*
 * A labelled settings toggle built from a prefab. Create instantiates it under a parent and sets
 * the label and the starting state, and later user changes are passed on through the OnToggle
 * event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Defiance;
using Archmage.GameSaveSystems;

namespace Archmage {
    public class InputSettingsToggle : MonoBehaviour {
        public event Action<bool> OnToggle;

        [SerializeField] [GetByTag("Toggle")]
        private Toggle inputToggle;

        [SerializeField] [GetByTag("Text")]
        private TMP_Text tmpText;

        private void Awake() {
            inputToggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void Initialize(string text, bool startingValue) {
            tmpText.text = text;
            // The starting state is set without notification, so initialising the toggle does not
            // fire OnToggle.
            inputToggle.SetIsOnWithoutNotify(startingValue);
        }

        private void OnValueChanged(bool value) {
            OnToggle?.Invoke(value);
        }

        #region Factory Methods

        /// <summary>
        /// Returns the instance so the caller can subscribe to OnToggle straight away.
        /// </summary>
        public static InputSettingsToggle Create(Transform parentTransform, string optionName, bool startingValue) {
            var prefabInstance = ResourceLoader.GetPrefabInstance<InputSettingsToggle>(parentTransform, "UI/Windows/InputSettingsToggle");
            prefabInstance.Initialize(optionName, startingValue);
            return prefabInstance;
        }

        #endregion
    }
}
