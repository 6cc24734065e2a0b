/*
 * Fills a room row from a BuildRoomData. The title and description are always set, and the icon is
 * set only when the sprite cache finds a sprite for its key. When the room's requirements are not
 * met, an overlay shows the reason. Clicks use the base Call unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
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
            // The cast throws if this row is handed any data type other than BuildRoomData.
            var roomData = (BuildRoomData)data;
            Title.text = roomData.Title;
            Description.text = roomData.Description;
            var iconSeek = SpriteCache.GetIcon(roomData.Icon);
            if (iconSeek != null)
            {
                Icon.sprite = iconSeek;
            }

            if (roomData.RequirementsMet == false)
            {
                RequirementsNotMetVisual.SetActive(true);
                RequirementsNotMetText.text = roomData.RequirementsNotMetReason;
            }
        }
    }
}
