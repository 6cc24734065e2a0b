/*
 * Defines the games room, which offers four games. Each game grants a buff built from a template
 * id and passes a random number of hours drawn from its own range in the JSON tuning data. On
 * entering, the buffs are created so that their template effect text can go into the descriptions.
 * A click passes a clone of the buff to PlayGame, which runs a screen fade with a second sound
 * effect. FinishPlaying, the fade callback, adds the buff and then passes the rolled hours.
 */
using System.Collections.Generic;
using Archmage.ChunkyMageTower.ChooseRoomPopup;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;

namespace Archmage.ChunkyMageTower {
    public class ChunkHelperGamesRoom : ChunkHelperOwnedWithInventory {
        /// <summary>
        /// Loaded lazily from "Data/Misc/TowerGames" and shared by every instance through the
        /// static field.
        /// </summary>
        private static TowerGamesData data;

        /// <summary>
        /// These ids are passed to Buff.CreateFromTemplateId, so they must match existing buff
        /// templates.
        /// </summary>
        private const string RuuksRideBuffId = "RuuksRide";
        private const string KingOfBonesBuffId = "KingOfBones";
        private const string FarGardenBuffId = "FarGarden";
        private const string ArchmageOfIdarBuffId = "ArchmageOfIdar";

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper) {
            return new List<BuildRoomData> {
                new BuildRoomData {
                    Title = "Game Room",
                    RoomType = "RoomGames",
                    Icon = "RoomIcons/gameRoomIcon",
                    Description = "Pass the time with a game.",
                    RequirementsMet = HasBlueprint("BlueprintGameRoom"),
                    RequirementsNotMetReason = "Purchase from a Tower Center.",
                }
            };
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower) {
            if (!tower.HasRoomType("RoomGames")) {
                return new List<MageTowerIcon>();
            }

            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Text = "Games Room",
                    SortPriority = 8,
                    OnClick = chunkHelper => SceneChunkyMageTower.EnterRoomType(this)
                }
            };
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper) {
            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Games Room",
                    OnClick = SceneChunkyMageTower.EnterRoom
                }
            };
        }

        public override List<ItemRendererData> AddOptionsOnEntering(MageTower tower) {
            // Must run before the list is built, because TimeText and the click handlers read
            // data.
            LoadData();
            // Created on each entry mainly to read template.EffectDescription for the option text.
            var ruuksRide = Buff.CreateFromTemplateId(RuuksRideBuffId);
            var kingOfBones = Buff.CreateFromTemplateId(KingOfBonesBuffId);
            var farGarden = Buff.CreateFromTemplateId(FarGardenBuffId);
            var archmageOfIdar = Buff.CreateFromTemplateId(ArchmageOfIdarBuffId);

            return new List<ItemRendererData> {
                new ChooseRoomActionData {
                    Chunk = this,
                    Title = "Ruuk's Ride",
                    Icon = "playGameIcon",
                    TimeText = $"{data.minRuuksRideHours}h - {data.maxRuuksRideHours}h",
                    Description = "Enjoy a game of Ruuk's Ride. " + ruuksRide.template.EffectDescription + ".",
                    OnClick = x => PlayGame(ruuksRide.Clone(), data.minRuuksRideHours,
                        data.maxRuuksRideHours),
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData {
                    Chunk = this,
                    Title = "King of Bones",
                    Icon = "playGameIcon",
                    TimeText = $"{data.minKingOfBonesHours}h - {data.maxKingOfBonesHours}h",
                    Description = "Enjoy a game of King of Bones. " + kingOfBones.template.EffectDescription + ".",
                    OnClick = x => PlayGame(kingOfBones.Clone(), data.minKingOfBonesHours,
                        data.maxKingOfBonesHours),
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData {
                    Chunk = this,
                    Title = "Far Garden",
                    Icon = "playGameIcon",
                    TimeText = $"{data.minFarGardenHours}h - {data.maxFarGardenHours}h",
                    Description = "Enjoy a game of Far Garden. " + farGarden.template.EffectDescription + ".",
                    OnClick = x => PlayGame(farGarden.Clone(), data.minFarGardenHours,
                        data.maxFarGardenHours),
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData {
                    Chunk = this,
                    Title = "Archmage of Idar",
                    Icon = "playGameIcon",
                    TimeText = $"{data.minArchmageOfIdarHours}h - {data.maxArchmageOfIdarHours}h",
                    Description = "Enjoy a game of Archmage of Idar. " + archmageOfIdar.template.EffectDescription +
                                  ".",
                    OnClick = x => PlayGame(archmageOfIdar.Clone(), data.minArchmageOfIdarHours,
                        data.maxArchmageOfIdarHours),
                    AutoCloseOnClick = true
                },
            };
        }

        public override string GetTitle() {
            return "Games Room";
        }

        public override string GetDescription() {
            return "Choose a game to play";
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower) {
            tower.ApplyBonus(null);
        }

        /// <summary>
        /// Once data is set, the resource is never read again.
        /// </summary>
        private static void LoadData() {
            if (data != null) {
                return;
            }

            var json = ResourceLoader.GetFileContents("Data/Misc/TowerGames");
            data = JsonUtility.FromJson<TowerGamesData>(json);
        }

        /// <summary>
        /// minTime and maxTime are captured in the callback and not checked against each other
        /// here; the roll happens only when the fade invokes FinishPlaying.
        /// </summary>
        private void PlayGame(Buff buff, int minTime, int maxTime) {
            var callback = new System.Action(() => { FinishPlaying(buff, minTime, maxTime); });
            Game.Instance.screenFadeManager.FadeHelper(callback, new TimePassingSFE(),
                new TimePassingSFE("UI_Tower_Room_Games"));
        }

        /// <summary>
        /// The buff is added before the rolled hours are passed.
        /// </summary>
        private void FinishPlaying(Buff buff, int minTime, int maxTime) {
            Game.Instance.player.AddBuff(buff, false);
            var hours = utility.RandomRange(minTime, maxTime);
            Game.Instance.PassHours(hours);
        }
    }
}
