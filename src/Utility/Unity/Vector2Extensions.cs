/*
 * Widens a Vector2 to a Vector3, keeping x and y and setting z to 0.
 */
using UnityEngine;

namespace Archmage.Utility.Unity
{
    public static class Vector2Extensions
    {
        public static Vector3 ToVector3( this Vector2 vector2 )
        {
            return new Vector3( vector2.x, vector2.y );
        }
    }
}
