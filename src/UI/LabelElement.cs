/*
 * UI element that shows label text beside an icon and keeps a tooltip, all read from a UILabelData
 * evaluated from its value.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;


namespace Archmage.UI
{
    public class LabelElement : BaseUIElement
    {
        [GetByTag ("Icon")]
        [SerializeField] private Image icon;

        [GetByTag ("Label")]
        [SerializeField] private TMPro.TMP_Text label;

        /// <summary>
        /// Uses the inherited evaluateValue and context, which must already be set; SpriteCache
        /// turns the image name into a sprite.
        /// </summary>
        protected override void SetupInternal()
        {
            UILabelData labelData = evaluateValue.Get<UILabelData>(context);
            label.text = labelData.text;
            icon.sprite = SpriteCache.GetIcon(labelData.image);
            evaluateValueTooltip = labelData.tooltipEvaluate;
        }

        /// <summary>
        /// Instantiates the named prefab under the parent and runs Setup on it before returning.
        /// </summary>
        public static LabelElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName)
        {
            LabelElement hierarchyControlUI = ResourceLoader.GetPrefabInstance<LabelElement>(parentTransform, prefabName);
            hierarchyControlUI.Setup(evaluateValue, context);
            return hierarchyControlUI;
        }
    }
}
