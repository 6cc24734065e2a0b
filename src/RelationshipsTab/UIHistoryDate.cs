/*
 * A single date label in the history list. Create instantiates the date prefab under the given
 * parent and sets its text in one step.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.RelationshipsTab
{
    public class UIHistoryDate : MonoBehaviour
    {
        [SerializeField, GetByTag("Label")] private TMP_Text tmpText;

        public void Initialize(string text)
        {
            tmpText.text = text;
        }

        public static UIHistoryDate Create(Transform parentTransform, string text)
        {
            var panel = ResourceLoader.GetPrefabInstance<UIHistoryDate>(parentTransform, "UI/RelationshipsPanel/History Date");
            panel.Initialize(text);
            return panel;
        }
    }
}
