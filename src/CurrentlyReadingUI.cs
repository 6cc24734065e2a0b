/*
 * Shows the passive reading list as one row per book and lets the player add or remove books.
 * Awake finds the child widgets by custom tag and connects the add button to a filtered item
 * picker, which it opens by broadcasting a message. The picker returns the chosen item through
 * ItemSelectedCallback. Every change to the list ends in UpdateBookList, whether it comes from
 * this window or from the list's updated event while the window is enabled; UpdateBookList
 * rebuilds all rows and the reading speed line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
    public class CurrentlyReadingUI : MonoBehaviour
    {
        public PassiveReadingRow readingRowPrefab;

        TMP_Text readingSpeedText;
        Button addBookButton;
        GameObject readingContent;

        void Awake()
        {
            readingSpeedText = gameObject.GetChildByCustomTag<TMP_Text>("Reading Speed Text");
            addBookButton = gameObject.GetChildByCustomTag<Button>("Add Book Button");
            readingContent = gameObject.GetChildByCustomTag("Reading Content");

            addBookButton.onClick.AddListener(LaunchItemPicker);
        }

        private void OnEnable()
        {
            // The rows are rebuilt before subscribing, so they show changes made while the window
            // was disabled. OnDisable removes the same handler, so a hidden window does not
            // rebuild.
            UpdateBookList();

            Game.Instance.passiveReadingList.updated += UpdateBookList;
        }

        private void OnDisable()
        {
            Game.Instance.passiveReadingList.updated -= UpdateBookList;
        }

        void LaunchItemPicker()
        {
            var data = new FilteredItemPickerData
            {
                promptText = "Select a Book to Read",
                type = typeof(Book),
                callback = ItemSelectedCallback,
                filterPredicate = BookFilterPredicate,
            };
            Messenger<FilteredItemPickerData>.Broadcast(Events.ShowFilteredItemPicker, data);
        }

        void ItemSelectedCallback(Item itemSelected)
        {
            Game.Instance.passiveReadingList.booksBeingRead.Add(itemSelected as Book);
            UpdateBookList();
        }

        bool BookFilterPredicate(Item item)
        {
            // Offers only books that are outside a TowerInventory, unread, not Personal and not
            // already in the list, so the same book cannot be added twice.
            var book = item as Book;

            return book != null &&
                book.inventory is not TowerInventory &&
                !book.read &&
                book.type != BookType.Personal &&
                !Game.Instance.passiveReadingList.booksBeingRead.Contains(book);
        }

        void UpdateBookList()
        {
            // Rows are rebuilt from scratch, so each row's removeClicked subscription lasts only
            // as long as that row.
            readingContent.transform.DestroyAllChildren();
            foreach (var book in Game.Instance.passiveReadingList.booksBeingRead)
            {
                var newRow = Instantiate(readingRowPrefab, readingContent.transform);
                newRow.bookImage.sprite = SpriteCache.GetIcon(book.GetIcon());
                newRow.bookTitle.text = book.GetName();
                // StudyPercent is scaled and then truncated by the int cast, so 0.456 shows as
                // 45%.
                newRow.bookPercent.text = $"{(int)(book.StudyPercent*100)}%";

                newRow.book = book;
                newRow.removeClicked += RemoveRow;

                newRow.GetComponentInChildren<HoverToolTip>().helpText = book.GetDescription();
            }

            readingSpeedText.text = GeneratePercentText();
        }

        void RemoveRow(PassiveReadingRow row)
        {
            Game.Instance.passiveReadingList.booksBeingRead.Remove(row.book);
            UpdateBookList();
        }

        string GeneratePercentText()
        {
            // The speed is 100 divided by the summed totalStudyTime of all listed books. Totals of
            // 20 and 30 sum to 50, which gives 2.0%/day. A zero total, such as from an empty list,
            // yields 0 instead of dividing by zero.
            var totalStudyTime = Game.Instance.passiveReadingList.booksBeingRead.Sum(book => book.totalStudyTime);
            var percent = totalStudyTime == 0 ? 0f : 100f / totalStudyTime;

            return $"Reading Speed: {percent:F1}%/day";
        }
    }
}
