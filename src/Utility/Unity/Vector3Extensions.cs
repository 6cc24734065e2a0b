/*
 * Narrows a Vector3 to a Vector2 by dropping z and keeping x and y.
 */
using UnityEngine;

namespace Archmage.Utility.Unity
{
    public static class Vector3Extensions
    {
        public static Vector2 ToVector2( this Vector3 vector3 )
        {
            return new Vector2( vector3.x, vector3.y );
        }
    }
}
