/*
 * MonoBehaviour with no members, so it adds no behaviour to its object.
 */
using UnityEngine;
using Image = UnityEngine.UI.Image;

namespace Archmage
{
    public class ScrollbarHelper:MonoBehaviour
    {
    }
}
