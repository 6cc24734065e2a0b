/*
 * UI element whose setup step adds nothing beyond what BaseUIElement already does.
 */
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage.UI
{
    public class HoverTarget : BaseUIElement
    {
        protected override void SetupInternal()
        {

        }
    }
}
