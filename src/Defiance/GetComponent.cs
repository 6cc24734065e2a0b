/*
 * Data-free PropertyAttribute marker that a Unity property drawer can detect on fields.
 */
using Defiance;
using UnityEngine;

namespace Defiance
{
    public class GetComponent : PropertyAttribute
    {
        public GetComponent(){}
    }
}
