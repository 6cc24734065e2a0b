/*
 * Fills a popup row from a ChooseRoomActionData. The title is always set, while the description,
 * cost and time are set only for full-size rows, and the cost and time labels are hidden when
 * their strings are blank. The icon is replaced only when the sprite cache finds one, and unmet
 * requirements show an overlay with the reason. A click plays the data's sound effect if one is
 * set, runs the data's own OnClick, and then runs the base callback through which the popup
 * records the selection.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    public class ChooseRoomActionItemRenderer : PopupItemRenderer
    {
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI Cost;
        public TextMeshProUGUI TimeText;
        public Image Icon;

        public override void SetData(ItemRendererData data, System.Action<ItemRendererData> OnClick)
        {
            base.SetData(data, OnClick);

            // The cast throws if this row prefab is handed any other ItemRendererData subtype.
            myData = (ChooseRoomActionData)data;
            Title.text = myData.Title;
            if (data.FullSize)
            {
                Description.text = myData.Description;
                Cost.gameObject.SetActive(!string.IsNullOrWhiteSpace(myData.Cost));
                Cost.text = myData.Cost;
                TimeText.gameObject.SetActive(!string.IsNullOrWhiteSpace(myData.TimeText));
                TimeText.text = myData.TimeText + " " + Tag.IconTime();
            }

            var iconSeek = SpriteCache.GetIcon(myData.Icon);
            if (iconSeek != null)
            {
                Icon.sprite = iconSeek;
            }

            if (myData.RequirementsMet == false)
            {
                RequirementsNotMetVisual.SetActive(true);
                RequirementsNotMetText.text = myData.RequirementsNotMetReason;
            }
        }

        protected override void Call()
        {
            if (myData.SoundEffect != null)
            {
                MasterAudio.PlaySoundAndForget(myData.SoundEffect);
            }
            // The data's handler runs before base.Call, so it acts before the popup stores
            // Selected or auto-closes.
            myData.OnClick(myData);
            base.Call();
        }

        public GameObject RequirementsNotMetVisual;
        public TextMeshProUGUI RequirementsNotMetText;

        ChooseRoomActionData myData;
    }
}
