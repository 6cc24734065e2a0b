/*
 * Base popup row. SetData stores the data and the popup's callback and hooks the main button, and
 * Call hands the stored data back to that callback.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    public class PopupItemRenderer : MonoBehaviour
    {
        public Button MainButton;

        protected ItemRendererData source;
        System.Action<ItemRendererData> OnClickItemRenderer;

        public virtual void SetData(ItemRendererData data, System.Action<ItemRendererData> OnClick)
        {
            source = data;
            this.OnClickItemRenderer = OnClick;
            MainButton.onClick.AddListener(Call);
        }

        protected virtual void Call()
        {
            // The callback is optional, so a row set up with a null OnClick does nothing on click.
            OnClickItemRenderer?.Invoke(source);
        }
    }
}
