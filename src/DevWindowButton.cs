/*
 * Labeled button for the developer window. Create instantiates the prefab under the given parent,
 * sets its label and wires its click to the action.
 */
using System;
using Archmage;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class DevWindowButton : MonoBehaviour {
        [SerializeField, GetByTag("Button")] private Button button = default;
        [SerializeField, GetByTag("Text")] private TMP_Text tmpText = default;
        
        private void Initialize(string text, Action action) {
            // The listener calls the stored action on each click; Create calls Initialize once, so
            // there is one listener per button.
            button.onClick.AddListener(() => {
                action();
            });
            tmpText.text = text;
        }

        public static DevWindowButton Create(Transform parentTransform, string text, Action action) {
            var buttonGO = ResourceLoader.GetPrefabInstance<DevWindowButton>(parentTransform, "UI/Windows/DevWindow/DevWindowButton");
            buttonGO.Initialize(text, action);
            return buttonGO;
        }
    }
}
