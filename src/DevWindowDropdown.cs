/*
 * Dropdown for the developer window. It forwards the selected option index through OnSelectOption.
 * Create instantiates the prefab under a parent and replaces its options with the given names.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage {
    public class DevWindowDropdown : MonoBehaviour {
        [SerializeField, GetByTag("Dropdown")] private TMP_Dropdown dropdown = default;
        [NonSerialized] private List<Action> actions;

        private void Awake() {
            // The listener is registered in Awake, so it is in place before Initialize fills in
            // the options.
            dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        public event Action<int> OnSelectOption;
        private void Initialize(List<string> actionNames) {
            // The existing options are removed first, so the indices reported through
            // OnSelectOption match positions in actionNames.
            dropdown.ClearOptions();
            dropdown.AddOptions(actionNames);
        }

        void OnValueChanged(int id) {
            OnSelectOption?.Invoke(id);
        }

        public static DevWindowDropdown Create(Transform parentTransform, List<string> actionNames) {
            var dropdownGO = ResourceLoader.GetPrefabInstance<DevWindowDropdown>(parentTransform, "UI/Windows/DevWindow/DevWindowDropdown");
            dropdownGO.Initialize(actionNames);
            return dropdownGO;
        }
    }
}
