/*
 * Builds the text menu shown inside a mage tower. It switches between a play menu (build,
 * room-type options, leave), a build menu, and sub-menus for an entered room or room type. Each
 * loop method registers itself with Menu.SetTopMenu, adds its entries, then has the MenuManager
 * refresh. ShowLegacy must run first, because it stores the tower and opens the MenuManager that
 * every loop uses. OnChangeMode is invoked without a null check, so a listener must be assigned
 * before any mode change.
 */
using Archmage;
using Archmage.ChunkyMageTower;
using QFSW.QC;
using System;
using System.Linq;
using UnityEngine;

namespace Code.UI.MageTowerUI
{
    public class MageTowerHUD : MonoBehaviour
    {
        public Action<MageTowerMode> OnChangeMode;
        [HideInInspector] [NonSerialized] public bool EditMode;
        MenuManager menuManager;
        MageTower tower;
        ChunkHelperOwned enteredRoom = null;
        private ChunkHelperOwned enterRoomType;

        /// <summary>
        /// Flips EditMode and reports the new mode. Unlike MenuBuild and MenuStopBuild, it does not
        /// rebuild the menu.
        /// </summary>
        void Call()
        {
            EditMode = !EditMode;
            if (EditMode)
                OnChangeMode(MageTowerMode.EditMode);
            else
                OnChangeMode(MageTowerMode.PlayMode);
        }

        public void ShowLegacy(MageTower _tower)
        {
            tower = _tower;
            // The MenuManager is opened once, on this object's RectTransform, and reused on later
            // calls.
            if (menuManager == null) menuManager = MenuManager.Open(GetComponent<RectTransform>());
            if (EditMode) BuildMenuLoop();
            else MageTowersMenuLoop();
        }
        
        public void MageTowersMenuLoop(object payload = null)
        {
            Menu.SetTopMenu(MageTowersMenuLoop);

            Menu.MenuAdd("Build", "", MenuBuild);
            // The divider is added only when at least one owned room type offers an option, so it
            // never stands with nothing after it.
            if (HasRoomMenuOptions()) Menu.AddDivider();
            foreach (var pair in MageTowers.roomTypesOwned)
            {
                RenderRoomTypeOptionsToMenu(pair.Key, pair.Value);
            }

            Menu.AddDivider();

            // Leave
            if (IsNextToTown())
            {
                Menu.MenuAdd("Go to town", "", LeaveAndGoToTown);
            }
            Menu.MenuAdd("Leave", "", Leave);
        
        
            menuManager.MenuRefresh();
        }
        
        
        public void BuildMenuLoop(object payload = null)
        {
            Menu.SetTopMenu(BuildMenuLoop);

            Menu.MenuAdd("Stop Building", "", MenuStopBuild);
            menuManager.MenuRefresh();
        }


        void RenderRoomTypeOptionsToMenu(string RoomType, ChunkHelperOwned OwnedPrefab)
        {
            if (OwnedPrefab)
            {
                foreach (var option in OwnedPrefab.GetOptionsForHaving(tower))
                {
                    Menu.MenuAdd(option.Text, "", MenuStuff);

                    // The local function captures this iteration's option, so each menu entry runs
                    // its own option's OnClick.
                    void MenuStuff(object o)
                    {
                        option.OnClick(null);
                    }
                }
            }
            else
            {
                // A room type mapped to a null or destroyed component gets no menu entries, only
                // an error log.
                Debug.LogError("Room type: " + RoomType + " has no 'Owned' script");
            }
        }

        bool HasRoomMenuOptions()
        {
            // Null room types are skipped, and Any stops at the first option it finds.
            return MageTowers.roomTypesOwned.Values
                .Where(room => room != null)
                .SelectMany(room => room.GetOptionsForHaving(tower))
                .Any();
        }

        void Leave(object obj)
        {
            // The player visits the tower's own hex and returns to the hex map scene.
            Location mageTowerLocation = GetTowerHex();
            Game.Instance.player.Visit(mageTowerLocation);
            HUDController.Instance.ChangeSceneSetup(SceneSetup.HexMap);
        }

        void LeaveAndGoToTown(object obj)
        {
            // The player visits the closest town and switches to the hex exploration scene rather
            // than the hex map.
            Town nearbyTown = GetTowerHex().GetClosestTown();
            Game.Instance.player.Visit(nearbyTown);
            HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
        }

        private bool IsNextToTown()
        {
            var towerHex = GetTowerHex();
            Town nearbyTown = towerHex.GetClosestTown();
            // Go to town is offered only when the closest town is adjacent to the tower's hex.
            return nearbyTown.IsAdjacentTo(towerHex.Position);
        }

        private Location GetTowerHex()
        {
            return Game.Instance.world.GetLocationAtCoordinates(tower.X, tower.Y);
        }


        public void MenuReplaceLast(object payload = null)
        {
            // The payload is cast with as, so a payload that is not a string arrives as null.
            SceneChunkyMageTower.ReplaceLastBuild(payload as string);
        }

        public void MenuBuild(object payload = null)
        {
            // EditMode is set before OnChangeMode fires, so listeners that read it see the new
            // mode.
            EditMode = true;
            OnChangeMode(MageTowerMode.EditMode);

            BuildMenuLoop();
        }

        public void MenuStopBuild(object payload = null)
        {
            EditMode = false;
            OnChangeMode(MageTowerMode.PlayMode);

            MageTowersMenuLoop();
        }

        public void EnterRoomText(ChunkHelperOwned chunkHelperOwned)
        {
            // The room is stored so EnterRoomTextLoop can add its options again each time the menu
            // is redrawn.
            enteredRoom = chunkHelperOwned;
            
            EnterRoomTextLoop();
        }

        public void EnterRoomTextLoop(object payload = null)
        {
            Menu.SetTopMenu(EnterRoomTextLoop);

            // The room adds its own entries first, so Leave Room always comes last.
            enteredRoom.AddOptionsOnEntering(tower);


            Menu.MenuAdd("Leave Room", "", LeaveRoom);
            menuManager.MenuRefresh();
        }

        public void LeaveRoom(object payload = null)
        {
            // The room is cleared before the play menu is rebuilt.
            enteredRoom = null;
            MageTowersMenuLoop();
        }

        public void EnterRoomTypeText(ChunkHelperOwned chunkHelperOwned)
        {
            // The room type is stored so EnterRoomTypeTextLoop can add its options again on each
            // redraw.
            enterRoomType = chunkHelperOwned;

            EnterRoomTypeTextLoop();
        }

        public void EnterRoomTypeTextLoop(object payload = null)
        {
            Menu.SetTopMenu(EnterRoomTypeTextLoop);

            enterRoomType.AddOptionsOnEnteringType(tower);


            Menu.MenuAdd("Leave Room Type", "", LeaveRoomType);
            menuManager.MenuRefresh();
        }

        public void LeaveRoomType(object payload = null)
        {
            // The room type is cleared before returning to the play menu.
            enterRoomType = null;
            MageTowersMenuLoop();
        }
    }
}
