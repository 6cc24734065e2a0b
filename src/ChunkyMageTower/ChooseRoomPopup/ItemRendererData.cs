/*
 * Base data for one popup row: by default a click closes the popup and the row uses the full-size
 * prefab.
 */
namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    public class ItemRendererData
    {
        public bool AutoCloseOnClick = true;
        public bool FullSize = true;
    }
}
