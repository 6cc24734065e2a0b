/*
 * Item renderer that hands its EvaluateValue straight to the ItemRenderer base and adds nothing.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.Combat.UI
{
    public class GraphicItemRenderer : ItemRenderer
    {
        public GraphicItemRenderer(EvaluateValue evaluate) : base(evaluate)
        {
        }
    }
}
