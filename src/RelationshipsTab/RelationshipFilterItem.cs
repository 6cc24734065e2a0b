/*
 * One labelled toggle in the filter list. The toggle's value changes become two events, OnTurnOn
 * and OnTurnOff, which the relationships window subscribes to after Create returns.
 */
using Archmage.GameSaveSystems;
using Defiance;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.RelationshipsTab
{
    public class RelationshipFilterItem : MonoBehaviour
    {
        [SerializeField, GetByTag("Toggle")] public Toggle toggle;
        [SerializeField, GetByTag("Label")] public TMP_Text tmpText;

        private void Awake()
        {
            toggle.onValueChanged.AddListener(OnToggle);
        }

        private void OnToggle(bool value)
        {
            if (value)
            {
                OnTurnOn?.Invoke();
            }
            else
            {
                OnTurnOff?.Invoke();
            }
        }

        /// <summary>
        /// If setting isOn here raises the toggle callback, no handlers are attached yet inside
        /// Create, so the null-conditional invokes do nothing.
        /// </summary>
        public void Initialize(string text, bool isOn)
        {
            tmpText.text = text;
            toggle.isOn = isOn;
        }

        public event Action OnTurnOn;
        public event Action OnTurnOff;

        public static RelationshipFilterItem Create(Transform parentTransform, string text, bool isOn = false)
        {
            var panel = ResourceLoader.GetPrefabInstance<RelationshipFilterItem>(parentTransform, "UI/RelationshipsPanel/RelationshipFilterItem");
            panel.Initialize(text, isOn);
            return panel;
        }
    }
}
