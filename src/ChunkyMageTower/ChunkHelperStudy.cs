/*
 * Describes the Study room: a blueprint-gated build option, a shortcut once the tower has one, and
 * a single action on entering. The action opens a filtered item picker for books by broadcast.
 * Picking a book opens the intensive study panel for it and checks the Study tutorial.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.ChunkyMageTower;
using Defiance;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperStudy : ChunkHelperOwnedWithInventory
    {
        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            var list = new List<BuildRoomData>();
            // RequirementsNotMetReason is empty, so no purchase hint is shown when the blueprint
            // is missing.
            list.Add(new BuildRoomData()
                {
                    Title = "Study",
                    RoomType = "RoomStudy",
                    Icon = "RoomIcons/studyIcon",
                    Description = "Lose yourself in the pages of that new book. You might learn something.",
                    RequirementsMet = HasBlueprint("BlueprintStudyRoom"),
                    RequirementsNotMetReason = ""
                });
            return list;
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower)
        {
            if (!tower.HasRoomType("RoomStudy"))
                return new List<MageTowerIcon>();
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Text = "Study",
                    SortPriority = 2,
                    OnClick = (_) => { SceneChunkyMageTower.EnterRoomType(this); }
                }
            };
        }

        public override List<ChooseRoomPopup.ItemRendererData> AddOptionsOnEntering(MageTower tower)
        {
            string text = "Read one of your books.";

            // string.Format with no arguments returns the text unchanged as long as it contains no
            // braces.
            var studyAction = new ChooseRoomActionData()
            {
                Chunk = this,
                Title = "Study",
                Icon = "Read Book",
                TimeText = null,
                Description = string.Format(text),
                OnClick = x =>
                {
                    BookItemPicker();
                },
                AutoCloseOnClick = true
            };

            return new List<ChooseRoomPopup.ItemRendererData>()
            {
                studyAction
            };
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
                    Text = "Study",
                    OnClick = (chunkHelper) => { SceneChunkyMageTower.EnterRoom(chunkHelper); }
                }
            };
        }

        private void BookItemPicker()
        {
            Player.Log("Player has chosen to study in their Mage Tower");
            // The data limits the picker to Book items that pass BookFilterPredicate, names
            // ItemSelectedCallback as the handler for the choice, and sets the cancel and accept
            // sounds.
            var data = new FilteredItemPickerData
            {
                promptText = "Select a Book to Study",
                type = typeof(Book),
                callback = ItemSelectedCallback,
                filterPredicate = BookFilterPredicate,
                cancelClickedSFX = "UI_Tower_Build_Room_Menu_Button_03",
                acceptClickedSFX = "Action_Study"
            };

            Messenger<FilteredItemPickerData>.Broadcast(Events.ShowFilteredItemPicker, data);
        }

        private void ItemSelectedCallback(Item itemSelected)
        {
            Player.Log($"Player has selected {itemSelected} to study in their Mage Tower");
            // The as cast yields null if the selected item is not a Book.
            Messenger<Book>.Broadcast(Events.ShowIntensiveStudyPanel, itemSelected as Book);
            // Game.Instance is used without a null check here and in the filter.
            Game.Instance.CheckTutorial(Tutorial.Study, false);
        }

        /// <summary>
        /// Allowed books are unread, not Personal, and not already in the passive reading list; any
        /// non-Book item is rejected.
        /// </summary>
        private bool BookFilterPredicate(Item item)
        {
            Book book = item as Book;
            return book != null && !book.read && book.type != BookType.Personal &&
                   !Game.Instance.passiveReadingList.booksBeingRead.Contains(book);
        }

        public override string GetTitle()
        {
            return "Study";
        }

        public override string GetDescription()
        {
            return "A place to read your books";
        }
    }
}
