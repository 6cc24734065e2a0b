/*
 * Component with no members. It adds no behaviour of its own.
 */
using UnityEngine;

namespace Archmage.VFX
{
    public class EffectDestination : MonoBehaviour
    {

    }
}
