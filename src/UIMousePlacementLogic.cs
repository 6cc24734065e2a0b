/*
 * Holds three RectTransform references: a main UI rect and top and bottom pivot points.
 */
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class UIMousePlacementLogic : MonoBehaviour
{
    public RectTransform mainUIRectTransform;
    public RectTransform topPivotPointRectTransform;
    public RectTransform bottomPivotPointRectTransform;
}
}
