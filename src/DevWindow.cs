/*
 * Developer panel built from a name-to-action map. Create loads the prefab with no parent.
 * Initialize clears the input container, then adds a close button, a dropdown of TextAnchor names
 * and one button per map entry, in that order. Picking an anchor in the dropdown sets the layout
 * group's child alignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class DevWindow : MonoBehaviour {
        [SerializeField, GetByTag("InputContainer")] private Transform inputContainer = default;
        [SerializeField, GetByTag("LayoutGroup")] private VerticalLayoutGroup layoutGroup = default;
        
        private void Initialize(Dictionary<string, Action> buttonActionsByName) {
            inputContainer.DestroyAllChildren();

            AddButton("X", Close);

            // Anchor point dropdown
            List<string> anchorPoints = Enum.GetNames(typeof(TextAnchor)).ToList();
            DevWindowDropdown.Create(inputContainer, anchorPoints).OnSelectOption += ChangeLayout;
            
            // Action buttons follow the close button and dropdown, in the dictionary's enumeration
            // order.
            foreach (KeyValuePair<string, Action> actionPair in buttonActionsByName) {
                AddButton(actionPair.Key, actionPair.Value);
            }
        }

        private void AddButton(string actionName, Action action) {
            DevWindowButton.Create(inputContainer, actionName, action);
        }

        private void ChangeLayout(int id) {
            // The option index maps straight to TextAnchor because the options come from
            // Enum.GetNames in declaration order and the enum's values run from 0 upward.
            layoutGroup.childAlignment = (TextAnchor)id;
        }

        private void Close() {
            Destroy(gameObject);
        }

        public static DevWindow Create(Dictionary<string, Action> buttons) {
            var window = ResourceLoader.GetPrefabInstance<DevWindow>(null, "UI/Windows/DevWindow/DevWindow");
            window.Initialize(buttons);
            return window;
        }
    }
}
