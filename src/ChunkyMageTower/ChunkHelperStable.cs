/*
 * Describes the Stable room, which needs its blueprint and the ground floor to be built and offers
 * a petting action for each mount. Entering one stable lists the creatures in its display slots.
 * Entering by room type gathers every creature from the inventories of all the tower's stables.
 * Petting runs behind a screen fade: it adds a random wellbeing gain, may add Animal Handling
 * experience, passes time and shows a summary, with all amounts read from a JSON data file.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Archmage.Creatures;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperStable : ChunkHelperOwnedWithInventory
    {
        /// <summary>
        /// Loaded lazily from Data/Misc/TowerStables and shared by all stable instances. Any method
        /// that reads it calls LoadData first.
        /// </summary>
        private static TowerStablesData data;
        /// <summary>
        /// Applied to item.prestige in GetAdditionalLegacyBonus, halving it.
        /// </summary>
        private const float BonusLegacyPercent = 50f;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            bool requirementsMet = HasBlueprint("BlueprintStables");
            string requirementsNotMetReason = "Purchase from a Tower Center.";
            
            // The ground-floor check runs only once the blueprint is owned, so a missing blueprint
            // reports the purchase reason even on upper floors. At Y 0 with the blueprint, the
            // room is buildable.
            if (requirementsMet && helper.Y != 0)
            {
                requirementsMet = false;
                requirementsNotMetReason = "Stables must be on the ground floor.";
            }
            
            var list = new List<BuildRoomData>();
            list.Add(new BuildRoomData()
                {
                    Title = "Stable",
                    RoomType = "RoomStable",
                    Icon = "RoomIcons/stableIcon",
                    Description = "Keep your trusty mounts warm and dry. They might like an occasional visit, too.",
                    RequirementsMet = requirementsMet,
                    RequirementsNotMetReason = requirementsNotMetReason
                });
            return list;
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower)
        {
            if (!tower.HasRoomType("RoomStable"))
                return new List<MageTowerIcon>();
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Text = "Stable",
                    SortPriority = 6,
                    OnClick = (_) => { SceneChunkyMageTower.EnterRoomType(this); }
                }
            };
        }

        public override List<ChooseRoomPopup.ItemRendererData> AddOptionsOnEntering(MageTower tower)
        {
            LoadData();

            List<ItemCreature> mounts = new List<ItemCreature>();
            // Only creatures placed in display slots count here. Empty slots and non-creature
            // items fail the type pattern and are skipped.
            int numberOfDisplayContainers = displayContainer.GetMaxDisplayContainers();
            for (int i = 0; i < numberOfDisplayContainers; i++)
            {
                Item displayedItem = displayContainer.GetItemFromDisplayIndex(i);
                if (displayedItem is ItemCreature mount)
                {
                    mounts.Add(mount);
                }
            }

            return GenerateOptionDataForMounts(mounts);
        }

        public override List<ChooseRoomPopup.ItemRendererData> AddOptionsOnEnteringType(MageTower tower)
        {
            LoadData();
            
            var rooms = tower.GetRoomsOfType("RoomStable");
            var mounts = new List<ItemCreature>();
            foreach (var room in rooms)
            {
                // Each stable room stores its inventory id under ItemInventoryId. Every
                // ItemCreature in that inventory is collected, whether displayed or not.
                IEnumerable<ItemCreature> roomMounts = Inventories.GetInventoryById(room.GetInt("ItemInventoryId"))
                    .GetItemsOfType(typeof(ItemCreature), false).OfType<ItemCreature>();
                mounts.AddRange(roomMounts);
            }

            return GenerateOptionDataForMounts(mounts);
        }

        /// <summary>
        /// Expects data to be loaded already, which both callers ensure. Produces one option per
        /// mount in the order given; with pettingHoursDuration 2, the time text reads "2h".
        /// </summary>
        private List<ChooseRoomPopup.ItemRendererData> GenerateOptionDataForMounts(List<ItemCreature> mounts)
        {
            var optionsList = new List<ChooseRoomPopup.ItemRendererData>();
            foreach (var mount in mounts)
            {
                optionsList.Add(new ChooseRoomActionData()
                    {
                        Chunk = this,
                        Title = "Pet your " + mount.creature.name,
                        Icon = "petAnimalIcon",
                        TimeText = data.pettingHoursDuration + "h",
                        Description = string.Format(
                            "Pet your {0} and gain {1} - {2} wellbeing, and have a small chance to improve Animal Handling.",
                            mount.creature.name, data.minPettingWellbeingGain, data.maxPettingWellbeingGain),
                        AutoCloseOnClick = true,
                        OnClick = x => PetMount(mount.creature)
                    });
            }

            return optionsList;
        }
        
        private void PetMount(Creature mount)
        {
            // Outside a running game, petting does nothing.
            if (Game.Instance == null)
                return;
            
            LoadData();

            // The work is wrapped in an action and handed to FadeHelper along with a time-passing
            // effect, instead of running here directly.
            System.Action bonusActionToCall = () =>
            {
                // A random amount within the configured range.
                var wellbeingGained = Defiance.utility.RandomRange(data.minPettingWellbeingGain, data.maxPettingWellbeingGain);
                Game.Instance.player.Wellbeing += wellbeingGained;

                // Experience is granted only when the configured chance roll succeeds; wellbeing
                // is granted either way.
                if (data.pettingHandleAnimalIncreaseChance.Roll())
                {
                    Game.Instance.player.GetStats().AddStatExp(Stat.HandleAnimal, data.pettingHandleAnimalExpGain);
                }
                
                // Time passes after the rewards are applied, before the summary window is created.
                Game.Instance.PassHours(data.pettingHoursDuration);

                string text = "You received " + wellbeingGained + " wellbeing.";
                WindowSummary.Create("You petted your " + mount.name, text, "Textures/EventCards/handleanimal");
                
                LoggerEx.Log(text);
                Messenger<string>.Broadcast(Events.PlaySound, mount.GetPettingSound());
            };
            
            Game.Instance.screenFadeManager.FadeHelper(bonusActionToCall, new TimePassingSFE(null), null);
        }
        
        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            tower.ApplyBonus(null);
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Stables",
                    OnClick = (chunkHelper) => { SceneChunkyMageTower.EnterRoom(chunkHelper); }
                }
            };
        }

        public override string GetTitle()
        {
            return "Stables";
        }

        public override string GetDescription()
        {
            return "Pet one of your displayed mounts";
        }

        private static void LoadData()
        {
            if (data != null)
            {
                return;
            }
            data =
                JsonUtility.FromJson<TowerStablesData>(
                    ResourceLoader.GetFileContents("Data/Misc/TowerStables", false));
        }
        
        protected override int GetAdditionalLegacyBonus(Item item)
        {
            // Truncates toward zero: prestige 7 gives 3.5 and returns 3.
            return (int) ((float) item.prestige * (BonusLegacyPercent / 100f));
        }
    }
}
