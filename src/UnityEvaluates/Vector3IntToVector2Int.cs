/*
 * Converts a Vector3Int to a Vector2Int by dropping z, so (1, 2, 3) becomes (1, 2) and the z value
 * is lost.
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector3IntToVector2Int : TypeConverter
    {
        public Vector3IntToVector2Int()
        {
            typeIn = typeof(Vector3Int);
            typeOut = typeof(Vector2Int);
        }

        public override object Convert(object input)
        {
            var vector = (Vector3Int)input;
            return new Vector2Int(vector.x, vector.y);
        }
    }
}
