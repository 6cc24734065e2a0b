using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Marks a surface that wall stains may be projected onto; StainProtrusionAdjuster casts rays
    /// against the objects carrying it.
    /// </summary>
    public class StainProjectionTarget : MonoBehaviour
    {
    }
}
