/*
 * Button for an unlocked school upgrade. It shows the upgrade's icon and stack count, optionally
 * shows the details area, and hands a context and tooltip to its BaseUIElement base. Create builds
 * it from a prefab chosen by school name, and then Initialize fills it in.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Coffee.UIExtensions;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class SchoolUpgradeButtonUnlocked : BaseUIElement
    {
        [GetByTag("UpgradeText")] [SerializeField] TMP_Text level;
        [GetByTag("IconImage")] [SerializeField] Image iconImage;
        [GetByTag("UpgradeDetailsTransform")] [SerializeField] GameObject upgradeDetailsTransform;

        public void Initialize(Sprite icon, int stacks, EvaluateValue tooltip, Context UpgradeContext, bool showStackCount)
        {
            level.text = stacks.ToString();
            iconImage.sprite = icon;
            // The details area, which holds the stack count, is shown or hidden according to
            // showStackCount.
            upgradeDetailsTransform.SetActive(showStackCount);

            Setup(null, UpgradeContext);

            // Set after Setup, so a tooltip assigned inside Setup would be replaced by this one.
            evaluateValueTooltip = tooltip;
        }

        public static SchoolUpgradeButtonUnlocked Create(Transform parent, string school, Sprite icon, int stacks, EvaluateValue tooltip, Context UpgradeContext,
                                                         bool showStackCount)
        {
            // The school name is appended to the prefab path, so each school needs its own prefab
            // with that suffix.
            var sub = ResourceLoader.GetPrefabInstance<SchoolUpgradeButtonUnlocked>(parent, "UI/MagicProgressionPanel/Upgrades/SchoolUpgradeButtonUnlock" + school);
            sub.Initialize(icon, stacks, tooltip, UpgradeContext, showStackCount);
            return sub;
        }

        /// <summary>
        /// Left empty, so Setup adds no work of its own for this button.
        /// </summary>
        protected override void SetupInternal()
        {
        }
    }
}
