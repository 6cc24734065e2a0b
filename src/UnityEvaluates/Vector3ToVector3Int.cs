/*
 * Converts a Vector3 to a Vector3Int by casting each component to int, which truncates toward
 * zero: (1.9, -1.9, 0.5) becomes (1, -1, 0).
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector3ToVector3Int : TypeConverter
    {
        public Vector3ToVector3Int()
        {
            typeIn = typeof(Vector3);
            typeOut = typeof(Vector3Int);
        }

        public override object Convert(object input)
        {
            var vector = (Vector3)input;
            return new Vector3Int((int)vector.x, (int)vector.y, (int)vector.z);
        }
    }
}
