/*
 * Converts a Vector3Int to a Vector3, copying all three components as floats, so (1, -2, 3)
 * becomes (1.0, -2.0, 3.0).
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector3IntToVector3 : TypeConverter
    {
        public Vector3IntToVector3()
        {
            typeIn = typeof(Vector3Int);
            typeOut = typeof(Vector3);
        }

        public override object Convert(object input)
        {
            var vector = (Vector3Int)input;
            return new Vector3(vector.x, vector.y, vector.z);
        }
    }
}
