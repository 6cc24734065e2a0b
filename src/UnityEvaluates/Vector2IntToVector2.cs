/*
 * Converts a Vector2Int to a Vector2 by copying x and y as floats, so (3, -4) becomes (3.0, -4.0);
 * the input must box a Vector2Int, or the cast throws.
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector2IntToVector2 : TypeConverter
    {
        public Vector2IntToVector2()
        {
            typeIn = typeof(Vector2Int);
            typeOut = typeof(Vector2);
        }

        public override object Convert(object input)
        {
            var vector = (Vector2Int)input;
            return new Vector2(vector.x, vector.y);
        }
    }
}
