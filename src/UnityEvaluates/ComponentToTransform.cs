/*
 * Type converter that lets a Component fill a Transform requirement by returning the transform of
 * the GameObject the component is attached to.
 */
using Archmage.TypeConversion;

using System;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ComponentToTransform : TypeConverter
    {
        public ComponentToTransform()
        {
            typeIn = typeof(Component);
            typeOut = typeof(Transform);
        }

        public override object Convert(object input)
        {
            return ((Component)input).transform;
        }
    }
}
