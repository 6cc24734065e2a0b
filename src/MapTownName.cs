/*
 * Unity component that keeps the location it labels and shows that location's name in its text
 * field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class MapTownName : MonoBehaviour
    {
        public TMP_Text townNameText;
        public Location town;

        public void SetUp(Location town)
        {
            this.town = town;
            townNameText.text = town.name;
        }
    }
}
