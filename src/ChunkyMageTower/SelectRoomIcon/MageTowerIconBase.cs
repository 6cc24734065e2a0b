/*
 * Holds the references for a tower room icon: a button, a gear object and a text label. SetText
 * writes the label. SetTooltip sets the hover text only when a HoverToolTip is assigned, and icons
 * without one skip the call quietly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace Archmage.ChunkyMageTower.SelectRoomIcon
{
    public class MageTowerIconBase : MonoBehaviour
    {
        public Button MainButton;
        public GameObject Gear; 
        public TextMeshProUGUI Text;
        public HoverToolTip HoverToolTip;

        public void SetText(string text)
        {
            Text.text = text;
        }

        public void SetTooltip(string tooltip)
        {
            if (HoverToolTip != null)
            {
                HoverToolTip.helpText = tooltip;
            }
        }
    }
}
