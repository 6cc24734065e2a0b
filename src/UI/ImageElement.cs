/*
 * UI element that shows an icon sprite and keeps a tooltip, both taken from a UIImageData
 * evaluated from its value in the current context.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;


namespace Archmage.UI
{
    public class ImageElement : BaseUIElement
    {
        [GetByTag ("Icon")]
        [SerializeField] private Image icon;

        /// <summary>
        /// Reads the inherited evaluateValue and context, so both must be set before this runs;
        /// SpriteCache turns the image name into a sprite.
        /// </summary>
        protected override void SetupInternal()
        {
            UIImageData imageData = evaluateValue.Get<UIImageData>(context);
            icon.sprite = SpriteCache.GetIcon(imageData.image);
            evaluateValueTooltip = imageData.tooltipEvaluate;
        }

        /// <summary>
        /// Instantiates the named prefab under the parent, then calls Setup with the given value
        /// and context before returning it.
        /// </summary>
        public static ImageElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName)
        {
            ImageElement hierarchyControlUI = ResourceLoader.GetPrefabInstance<ImageElement>(parentTransform, prefabName);
            hierarchyControlUI.Setup(evaluateValue, context);
            return hierarchyControlUI;
        }
    }
}
