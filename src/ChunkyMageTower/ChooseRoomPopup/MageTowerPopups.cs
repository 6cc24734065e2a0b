/*
 * Opens the two mage tower option popups by passing fixed Resources prefab paths to
 * GenericOptionListPopup.Show. One popup is for choosing a room and the other for choosing a room
 * action. Both return the live instance so callers can await it and then read Selected.
 */
using System.Collections.Generic;
using Defiance;
using UnityEngine;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    public class MageTowerPopups
    {
        static string ChooseRoom = "Prefabs/ChunkyMageTower/ChooseRoomOptionsListPopup";
        static string ChooseRoomAction = "Prefabs/ChunkyMageTower/ChooseRoomActionsPopup";

        public static GenericOptionListPopup ShowChooseRoom(Transform parent, List<ItemRendererData> itemRendererData)
        {
            return GenericOptionListPopup.Show(ChooseRoom, parent, itemRendererData);
        }
        public static GenericOptionListPopup ShowChooseRoomActions(Transform parent, List<ItemRendererData> itemRendererData)
        {
            return GenericOptionListPopup.Show(ChooseRoomAction, parent, itemRendererData);
        }
    }
}
