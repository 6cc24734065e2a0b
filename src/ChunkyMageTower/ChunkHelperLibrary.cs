/*
 * Describes the Library room. It offers a build option gated on the library blueprint, a shortcut
 * icon that appears only once the tower has a library, and a room label that opens the room. On
 * entering, it lists one research action per school of magic; each calls
 * MagicResearch.BasicResearch for its school and shows a day range read from the research data. As
 * an inventory-owning room it also adds item bonuses: an item's full prestige and none of its
 * legacy.
 */
using Archmage;
using Archmage.ChunkyMageTower;
using System.Collections.Generic;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperLibrary : ChunkHelperOwnedWithInventory
    {
        /// <summary>
        /// Shared by every library instance. AddOptionsOnEntering overwrites it on each call
        /// instead of loading it once, so the day range shown comes from the latest
        /// MagicResearch.GetBasicData result.
        /// </summary>
        private static MagicResearchData data;
        /// <summary>
        /// Both values are percentages, divided by 100 in the bonus methods: 100 passes an item's
        /// prestige through unchanged, and 0 makes the legacy bonus zero.
        /// </summary>
        private const float BonusPrestigePercent = 100f;
        private const float BonusLegacyPercent = 0;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            var list = new List<BuildRoomData>();
            list.Add(new BuildRoomData()
                {
                    Title = "Library",
                    RoomType = "RoomLibrary",
                    Icon = "RoomIcons/libraryIcon",

                    Description = "Research the schools of magic while surrounded by your beloved books.",
                    RequirementsMet = HasBlueprint("BlueprintLibrary"),
                    RequirementsNotMetReason = "Purchase from a Conclave Chapterhouse."
                });
            return list;
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower)
        {
            if (!tower.HasRoomType("RoomLibrary"))
                return new List<MageTowerIcon>();
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    // Sort priority 3 places this shortcut among those of the other rooms in this
                    // document, which use 2 (Study), 6 (Stable), 7 (Portal Chamber) and 9 (Music
                    // Room).
                    Text = "Library",
                    SortPriority = 3,
                    OnClick = (chunkHelper) => { SceneChunkyMageTower.EnterRoomType(this); }
                }
            };
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    // The label text comes from GetTitle, so changing the title there also changes
                    // the label.
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = GetTitle(),
                    OnClick = SceneChunkyMageTower.EnterRoom
                }
            };
        }

        public override List<ChooseRoomPopup.ItemRendererData> AddOptionsOnEntering(MageTower tower)
        {
            data = MagicResearch.GetBasicData();
            // With minDays 2 and maxDays 5 this reads "2 - 5 Days", and the same text is shown on
            // all five options.
            string minMax = data.minDays + " - " + data.maxDays + " Days";
            
            var options = new ChooseRoomPopup.ItemRendererData[]
            {
                new ChooseRoomActionData()
                {
                    // The description formats the School value by name, so School.Arcane gives
                    // "Gain Arcane experience.". The click lambda captures a fixed school and
                    // closes the popup afterwards.
                    Chunk = this,
                    Title = "Arcane Magic Research",
                    Icon = "Read Book",
                    TimeText = minMax,
                    Description = string.Format("Gain {0} experience.", School.Arcane),
                    OnClick = (x) => {  MagicResearch.BasicResearch(School.Arcane); },
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData()
                {
                    Chunk = this,
                    Title = "Fire Magic Research",
                    Icon = "Read Book",
                    TimeText = minMax,
                    Description = string.Format("Gain {0} experience.", School.Fire),
                    OnClick = (x) => {  MagicResearch.BasicResearch(School.Fire); },
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData()
                {
                    Chunk = this,
                    Title = "Earth Magic Research",
                    Icon = "Read Book",
                    TimeText = minMax,
                    Description = string.Format("Gain {0} experience.", School.Earth),
                    OnClick = (x) => {  MagicResearch.BasicResearch(School.Earth); },
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData()
                {
                    Chunk = this,
                    Title = "Storm Magic Research",
                    Icon = "Read Book",
                    TimeText = minMax,
                    Description = string.Format("Gain {0} experience.", School.Storm),
                    OnClick = (x) => {  MagicResearch.BasicResearch(School.Storm); },
                    AutoCloseOnClick = true
                },
                new ChooseRoomActionData()
                {
                    Chunk = this,
                    Title = "Ice Magic Research",
                    Icon = "Read Book",
                    TimeText = minMax,
                    Description = string.Format("Gain {0} experience.", School.Ice),
                    OnClick = (x) => {  MagicResearch.BasicResearch(School.Ice); },
                    AutoCloseOnClick = true
                }
            };
            
            // Copies the five entries into the returned list in the same order: Arcane, Fire,
            // Earth, Storm, Ice.
            return new List<ChooseRoomPopup.ItemRendererData> { options[0], options[1], options[2], options[3], options[4] };
        }

        public override string GetTitle()
        {
            return "Library";
        }

        public override string GetDescription()
        {
            return "Choose a school to research";
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            tower.ApplyBonus(null);
        }

        protected override int GetAdditionalPrestigeBonus(Item item)
        {
            // Casts to float, scales by the percent, then truncates back to int: prestige 7 at
            // 100% gives 7.0 and returns 7.
            return (int) ((float) item.prestige * (BonusPrestigePercent / 100f));
        }

        protected override int GetAdditionalLegacyBonus(Item item)
        {
            // With BonusLegacyPercent at 0 the product is 0 for any item, so items add no legacy
            // here.
            return (int) ((float) item.legacy * (BonusLegacyPercent / 100f));
        }
    }
}
