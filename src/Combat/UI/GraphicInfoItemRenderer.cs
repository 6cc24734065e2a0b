/*
 * Item renderer carrying an icon path, a text and a tooltip. It passes null as the base evaluate
 * and keeps its EvaluateValue only in tooltip.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.Combat.UI
{
    public class GraphicInfoItemRenderer : ItemRenderer
    {
        public string iconPath;
        public string text;
        public EvaluateValue tooltip;

        public GraphicInfoItemRenderer(string iconPath, string text, EvaluateValue evaluateValue) : base(null)
        {
            this.iconPath = iconPath;
            this.text = text;
            this.tooltip = evaluateValue;
        }
    }
}
