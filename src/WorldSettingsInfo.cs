/*
 * A single title and value row in the world settings panel. Create instantiates the
 * WorldSettingsInfo prefab under the parent and fills its two tagged texts. Initialize is private,
 * so Create is the only way in this code to set those texts.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WorldSettingsInfo : MonoBehaviour
    {
        [GetByTag("TextTitle"), SerializeField]
        private TMP_Text tmpTextTitle;
        [GetByTag("InfoText"), SerializeField]
        private TMP_Text tmpTextInfo;
       
        private void Initialize(string title, string info)
        {
            tmpTextTitle.text = title;
            tmpTextInfo.text = info;
        }
        
        public static WorldSettingsInfo Create(Transform parentTransform, string title, string info)
        {
            WorldSettingsInfo asset = ResourceLoader.GetPrefabInstance<WorldSettingsInfo>(parentTransform, "Prefabs/ChooseWorldScreen/WorldSettingsInfo");
            asset.Initialize(title, info);
            return asset;
        }
    }
}
