/*
 * Data-free PropertyAttribute marker that Unity property drawers can check fields for.
 */
using UnityEngine;

namespace Defiance
{
    public class HideInNormalInspectorAttribute : PropertyAttribute
    {
        public HideInNormalInspectorAttribute(){}
    }
}
