/*
 * Base component for the room logic attached to a chunk, with virtual hooks that subclasses
 * override for options, icons, build choices, titles and bonuses. Setup must run first: it stores
 * the ChunkHelper and TowerRoom, then calls SetupInternal for subclass setup. ApplyBonuses applies
 * the shared per-room storage bonus before the room-specific one. That bonus reads room data
 * loaded once from Data/Misc/TowerRooms into a static field shared by every instance.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Archmage.ChunkyMageTower.ChooseRoomPopup;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperOwned : MonoBehaviour
    {

        [System.NonSerialized] public TowerRoom Room;
        protected ChunkHelper helper;
        /// <summary>
        /// Static, so the first LoadTowerData call fills it for every room and later calls return
        /// early.
        /// </summary>
        protected static TowerRoomsData towerData;

        public void Setup(ChunkHelper _helper, TowerRoom _room)
        {
            helper = _helper;
            Room = _room;
            SetupInternal();
        }

        protected virtual void SetupInternal()
        {
        }

        /// <summary>
        /// Uses helper, so it only works after Setup.
        /// </summary>
        public void PlayBuildAnimation()
        {
            helper.particleSystem.Emit(100);
            helper.animator.SetTrigger("Build");
        }

        public virtual void OnClick()
        {
            Debug.Log("Clicked on " + this);
        }

        public virtual List<ItemRendererData> AddOptionsOnEntering(MageTower tower)
        {
            return null;
        }

        public virtual void TearDown()
        {
        }

        public virtual void OnChangeMode(MageTower tower, MageTowerMode mode)
        {
            
        }

        public virtual List<MageTowerIcon> GetOptionsForHaving(MageTower tower)
        {
            return new List<MageTowerIcon>();
        }

        /// <summary>
        /// Returns an empty list rather than null, because ChunkHelper.SpawnIcons iterates the
        /// result directly.
        /// </summary>
        public virtual List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>
            {
                
            };
        }

        public virtual List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            return null;
        }

        /// <summary>
        /// Forwards to AddOptionsOnEntering, so a subclass that overrides only that method changes
        /// this one too.
        /// </summary>
        public virtual List<ItemRendererData> AddOptionsOnEnteringType(MageTower tower)
        {
            return AddOptionsOnEntering(tower);
        }

        public void ApplyBonuses(MageTower tower)
        {
            ApplyDefaultRoomBonuses(tower);

            ApplySpecificRoomBonuses(tower);
        }

        protected void ApplyDefaultRoomBonuses(MageTower tower)
        {
            LoadTowerData();

            tower.ApplyBonus(new MageTowerStorageBonus(towerData.baseStorageAmountPerRoom));
        }

        protected virtual void ApplySpecificRoomBonuses(MageTower tower)
        {

        }

        public virtual string GetTitle()
        {
            return "Unknown";
        }

        public virtual string GetDescription()
        {
            return "Unknown description";
        }

        protected static void LoadTowerData()
        {
            if (towerData != null)
                return;

            towerData = JsonUtility.FromJson<TowerRoomsData>(ResourceLoader.GetFileContents("Data/Misc/TowerRooms", false));
        }
        protected bool HasBlueprint(string blueprintType)
        {
            bool result = false;
            // Without a Game instance, the result comes from d2() instead of the player's stats.
            if (Game.Instance == null)
            {
                result = Defiance.utility.d2() > 1;
            }
            else
            {
                result = Game.Instance.player.GetStats().GetBool(blueprintType);
            }
            return result;
        }
    }
}
