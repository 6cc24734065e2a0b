/*
 * Converts a Vector2 to a Vector3, copying x and y; the two-argument constructor sets z to 0, so
 * (1.5, 2) becomes (1.5, 2, 0).
 */
using Archmage.TypeConversion;
using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class Vector2ToVector3 : TypeConverter
    {
        public Vector2ToVector3()
        {
            typeIn = typeof(Vector2);
            typeOut = typeof(Vector3);
        }

        public override object Convert(object input)
        {
            Vector2 vector = (Vector2)input;
            return new Vector3(vector.x, vector.y);
        }
    }
}
