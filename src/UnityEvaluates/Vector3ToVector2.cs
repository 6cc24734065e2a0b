/*
 * Converts a Vector3 to a Vector2 by keeping x and y and discarding z, so (1.5, 2, 9) becomes
 * (1.5, 2).
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector3ToVector2 : TypeConverter
    {
        public Vector3ToVector2()
        {
            typeIn = typeof(Vector3);
            typeOut = typeof(Vector2);
        }

        public override object Convert(object input)
        {
            var vector = (Vector3)input;
            return new Vector2(vector.x, vector.y);
        }
    }
}
