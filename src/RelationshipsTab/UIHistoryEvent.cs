/*
 * A single event label in the history list. The window creates one right after each date label, so
 * the rows alternate date, event.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.RelationshipsTab
{
    public class UIHistoryEvent : MonoBehaviour
    {
        [SerializeField, GetByTag("Label")] private TMP_Text tmpText;

        public void Initialize(string text)
        {
            tmpText.text = text;
        }

        public static UIHistoryEvent Create(Transform parentTransform, string text)
        {
            var panel = ResourceLoader.GetPrefabInstance<UIHistoryEvent>(parentTransform, "UI/RelationshipsPanel/History Event");
            panel.Initialize(text);
            return panel;
        }
    }
}
