/*
 * Converts a Vector2Int to a Vector3Int by keeping x and y; the two-argument constructor leaves z
 * at 0, so (3, 4) becomes (3, 4, 0).
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector2IntToVector3Int : TypeConverter
    {
        public Vector2IntToVector3Int()
        {
            typeIn = typeof(Vector2Int);
            typeOut = typeof(Vector3Int);
        }

        public override object Convert(object input)
        {
            var vector = (Vector2Int)input;
            return new Vector3Int(vector.x, vector.y);
        }
    }
}
