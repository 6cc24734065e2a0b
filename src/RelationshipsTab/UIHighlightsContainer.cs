/*
 * One title/value row in the highlights area. Create instantiates the highlights prefab under the
 * given parent and writes both strings into it; for example, the window passes "Age" and the
 * character's age as text.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.RelationshipsTab
{
    public class UIHighlightsContainer : MonoBehaviour
    {
        [SerializeField, GetByTag("Title")] private TMP_Text tmpTextTitle;
        [SerializeField, GetByTag("Value")] private TMP_Text tmpTextValue;

        public void Initialize(string title, string value)
        {
            tmpTextTitle.text = title;
            tmpTextValue.text = value;  
        }

        public static UIHighlightsContainer Create(Transform parentTransform, string title, string value)
        {
            var panel = ResourceLoader.GetPrefabInstance<UIHighlightsContainer>(parentTransform, "UI/RelationshipsPanel/Highlights Container");
            panel.Initialize(title, value);
            return panel;
        }
    }
}
