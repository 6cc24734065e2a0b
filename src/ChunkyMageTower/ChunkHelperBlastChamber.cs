/*
 * Defines the blast chamber room: a blueprint-gated build option, a shortcut icon when the tower
 * has one, and a single experiment action on entering. Unlike the other rooms, its data is fetched
 * from MagicExperiment.GetData on every entry instead of being loaded once. The experience range
 * shown comes from the magic progression config. Clicking the action hands everything to
 * MagicExperiment.Experiment.
 */
using System.Collections.Generic;
using Archmage.ChunkyMageTower.ChooseRoomPopup;

namespace Archmage.ChunkyMageTower {
    public class ChunkHelperBlastChamber : ChunkHelperOwned {
        /// <summary>
        /// Overwritten each time AddOptionsOnEntering runs; it is only read there, for the hour
        /// range in TimeText.
        /// </summary>
        private static MagicExperimentData data;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper) {
            return new List<BuildRoomData> {
                new BuildRoomData {
                    Title = "Blast Chamber",
                    RoomType = "RoomBlastChamber",
                    Icon = "RoomIcons/blastChamberIcon",
                    Description = "Experiment with magic. Be careful!",
                    RequirementsMet = HasBlueprint("BlueprintBlastChamber"),
                    RequirementsNotMetReason = "Purchase from a Conclave Chapterhouse.",
                }
            };
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower) {
            if (!tower.HasRoomType("RoomBlastChamber")) {
                return new List<MageTowerIcon>();
            }

            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Text = "Blast Chamber",
                    SortPriority = 4,
                    OnClick = chunkHelper => SceneChunkyMageTower.EnterRoomType(this)
                }
            };
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper) {
            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Blast Chamber",
                    OnClick = SceneChunkyMageTower.EnterRoom
                }
            };
        }

        public override List<ItemRendererData> AddOptionsOnEntering(MageTower tower) {
            data = MagicExperiment.GetData();
            var d =
                "Perform magical experiments and gain {0}-{1} experience in a random spell school. Has a chance to cause other random effects.";
            // The XP range in the description comes from the third xpGainData entry, not from
            // data, so the list must hold at least three entries or this indexing throws.
            var a = MagicProgressionConfig.Config.xpGainData[2];

            return new List<ItemRendererData> {
                new ChooseRoomActionData {
                    Chunk = this,
                    Title = "Experiment With Magic",
                    Icon = "experimentIcon",
                    TimeText = $"{data.minHours}h - {data.maxHours}h",
                    Description = string.Format(d, a.minimumXPGained, a.maximumXPGained),
                    OnClick = x => MagicExperiment.Experiment(),
                    AutoCloseOnClick = true
                }
            };
        }

        public override string GetTitle() {
            return "Blast Chamber";
        }

        public override string GetDescription() {
            return "Experiment with magic";
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower) {
            tower.ApplyBonus(null);
        }
    }
}
