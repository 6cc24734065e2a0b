/*
 * Unity component that shows a region's name in its text field when SetUp is called with that
 * region.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class MapRegionName : MonoBehaviour
    {
        public TMP_Text regionNameText;

        public void SetUp(Region region)
        {
            regionNameText.text = region.name;
        }
    }
}
