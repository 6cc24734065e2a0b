/*
 * PropertyAttribute that carries a tag string chosen where the attribute is applied.
 */
using UnityEngine;

namespace Defiance
{
    public class GetByTag : PropertyAttribute
    {
        public readonly string tag;

        public GetByTag(string tag)
        {
            this.tag = tag;
        }
    }
}
