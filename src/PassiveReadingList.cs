/*
 * Tracks books the player reads in the background. When hours pass, it splits the elapsed time
 * among the books in proportion to each book's totalStudyTime and finishes any book whose study is
 * complete. It also drops books that leave the player's inventory or sit in a TowerInventory.
 * Listeners are added in the constructor and removed when the session closes, and updated fires
 * after each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage {
	public class PassiveReadingList : ISaveable
	{
		public List<Book> booksBeingRead;

		public event Action updated;

		public PassiveReadingList ()
		{
			booksBeingRead = new List<Book> ();

			Messenger<float>.AddListener (Events.PassHours, HandleTimePassed);
			Messenger<Inventory[]>.AddListener (Events.UpdateInventory, HandleInventoryChange);

			ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
		}

		void OnCloseSession ()
		{
			Messenger<float>.RemoveListener (Events.PassHours, HandleTimePassed);
			Messenger<Inventory[]>.RemoveListener (Events.UpdateInventory, HandleInventoryChange);

			ApplicationMaster.Instance.OnCloseSession -= OnCloseSession;
		}

		void HandleTimePassed (float time)
		{
			// Computed once before the loop, so finishing a book does not change the other books'
			// shares in this step.
			float starTotalTime = booksBeingRead.Sum (book => book.totalStudyTime);

			// Walks backwards so indices stay valid if FinishBook removes the book from this list.
			for (int i = booksBeingRead.Count - 1; i >= 0; i--)
			{
				var book = booksBeingRead [i];

				// For example, books with totals 10 and 30 and 48 hours passed give 48 / 24 = 2,
				// which splits as 0.5 and 1.5.
				float percentOfBook = book.totalStudyTime / starTotalTime;

				book.Study (time / 24 * percentOfBook);

				if (book.StudyComplete)
				{
					book.FinishBook ();
				}
			}

			updated?.Invoke ();
		}

		void HandleInventoryChange (Inventory[] inventories)
		{
			if (Game.Instance.player == null)
			{
				return;
			}

			// Only changes that include the player's inventory are handled.
			if (!inventories.Contains (Game.Instance.player.inventory))
			{
				return;
			}

			for (int i = booksBeingRead.Count - 1; i >= 0; i--)
			{
				var book = booksBeingRead [i];
				// A book stored in a TowerInventory stops being read even if HasItemWithId finds
				// it.
				if (!Game.Instance.player.inventory.HasItemWithId (book.id) || book.inventory is TowerInventory)
				{
					booksBeingRead.RemoveAt (i);
				}
			}

			updated?.Invoke ();
		}

		public virtual ulong CreateDataRow ()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            foreach (var item in booksBeingRead)
            {
                row.booksBeingRead.Add(item.CreateDataRow());
            }

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow data = row as DataRow;
            foreach (var item in data.booksBeingRead)
            {
                // Appends the loaded books to the list created by the constructor.
                booksBeingRead.Add(GameSaveSystem.GetById(item) as Book);
            }
        }

        public class DataRow : BaseDataRow
        {
            public List<ulong> booksBeingRead = new List<ulong>();
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Uses the public constructor so a loaded list registers its listeners.
                // FillReference adds the books afterwards.
                return new PassiveReadingList();
            }
        }
	}
}
