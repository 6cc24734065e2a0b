/*
 * An option list popup that also has a heading and a description. SetupRoomActionPopup only writes
 * the two strings into their labels.
 */
using UnityEngine;
using TMPro;
using static DarkTonic.MasterAudio.MasterAudio;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    public class ChooseRoomActionPopup : GenericOptionListPopup
    {
        [SerializeField]
        public TextMeshProUGUI title;

        [SerializeField]
        public TextMeshProUGUI description;

        public void SetupRoomActionPopup(string _title, string _desc)
        {
            title.text = _title;
            description.text = _desc;
        }
    }
}
