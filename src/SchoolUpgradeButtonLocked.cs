/*
 * Placeholder button for a school upgrade that is not yet unlocked. Create instantiates the prefab
 * under a parent and writes the level number into its text.
 */
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Archmage.GameSaveSystems;

namespace Archmage
{
    public class SchoolUpgradeButtonLocked : MonoBehaviour
    {
        [GetByTag("UpgradeText")] [SerializeField] TMP_Text level;

        public void Initialize(int currentLevel)
        {
            level.text = currentLevel.ToString();
        }

        /// <summary>
        /// Initialize runs right after instantiation, so the returned button already shows the
        /// level.
        /// </summary>
        public static SchoolUpgradeButtonLocked Create(Transform parent, int currentLevel)
        {
            var sub = ResourceLoader.GetPrefabInstance<SchoolUpgradeButtonLocked>(parent, "UI/MagicProgressionPanel/Upgrades/SchoolUpgradeButtonLocked");
            sub.Initialize(currentLevel);
            return sub;
        }
    }
}
