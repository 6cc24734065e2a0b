/*
 * Converts a Vector2 to a Vector2Int by casting each component to int, which truncates toward
 * zero: (2.7, -2.7) becomes (2, -2), not rounded.
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector2ToVector2Int : TypeConverter
    {
        public Vector2ToVector2Int()
        {
            typeIn = typeof(Vector2);
            typeOut = typeof(Vector2Int);
        }

        public override object Convert(object input)
        {
            Vector2 vector = (Vector2)input;
            return new Vector2Int((int)vector.x, (int)vector.y);
        }
    }
}
