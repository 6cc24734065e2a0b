using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    /// <summary>
    /// Row in the build-room popup; data must be BuildRoomData.
    /// </summary>
    public class RoomItemRenderer : PopupItemRenderer
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public Image Icon;
        public GameObject RequirementsNotMetVisual;
        public TextMeshProUGUI RequirementsNotMetText;

        public override void SetData(ItemRendererData data, System.Action<ItemRendererData> OnClick)
        {
            base.SetData(data, OnClick);
            var data2 = (BuildRoomData)data;
            Title.text = data2.Title;
            Description.text = data2.Description;
            var iconSeek = SpriteCache.GetIcon(data2.Icon);
            if (iconSeek != null)
            {
                Icon.sprite = iconSeek;
            }

            // Like the action renderer, only shows the overlay; it never hides it again.
            if (data2.RequirementsMet == false)
            {
                RequirementsNotMetVisual.SetActive(true);
                RequirementsNotMetText.text = data2.RequirementsNotMetReason;
            }
        }
    }
}
