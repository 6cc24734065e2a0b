/*
 * Holds the player's knowledge cards, keeps a cached type-grouped ordering of them, and posts
 * dated knowledge reminders. Construction subscribes ProcessKnowledgeNotifications to the
 * PassHours event; the session-close handler removes both subscriptions. Add and Remove change the
 * main list and mark the cached order stale, and GetOrderedKnowledge rebuilds it only when asked.
 * Saving writes both lists, the last check date and the stale flag. Loading sets the flag in
 * Extract and appends the lists and date in FillReference.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class KnowledgeManager : ISaveable
    {
        private List<Knowledge> allKnowledge = new List<Knowledge>();
        private List<Knowledge> orderedKnowledge = new List<Knowledge>();
        /// <summary>
        /// True when orderedKnowledge may not match allKnowledge; only GetOrderedKnowledge clears
        /// it.
        /// </summary>
        private bool orderedListDirty = false;

        /// <summary>
        /// Date of the last reminder pass; null until the first pass, so the first PassHours after
        /// construction always runs the check.
        /// </summary>
        private WorldDate lastDateChecked = null;

        public KnowledgeManager()
        {
            allKnowledge = new List<Knowledge>();
            Messenger<float>.AddListener(Events.PassHours, ProcessKnowledgeNotifications);
            // OnCloseSession undoes both subscriptions, so this manager stops receiving PassHours
            // once the session ends.
            ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
        }

        private void OnCloseSession()
        {
            Messenger<float>.RemoveListener(Events.PassHours, ProcessKnowledgeNotifications);
            ApplicationMaster.Instance.OnCloseSession -= OnCloseSession;
        }

        public void Add(Knowledge newKnowledge)
        {
            allKnowledge.Add(newKnowledge);
            orderedListDirty = true;

            // Only cards added through this method post the new-knowledge notification, whose
            // action opens the knowledge tab.
            Game.Instance.AddNotification($"You've received new knowledge: {newKnowledge.title}", NotificationCategory.Knowledge, Game.Instance.Now, () =>
            {
                HUDController.Instance.SetTabKnowledge();
            });
        }

        public void Remove(Knowledge knowledge)
        {
            // List.Remove drops only the first matching entry and does nothing when the card is
            // absent, but the cache is marked stale either way.
            allKnowledge.Remove(knowledge);
            orderedListDirty = true;
        }

        public List<Knowledge> GetByType(Type type)
        {
            // Compares exact runtime types, so subclasses do not match; asking for
            // typeof(KnowledgeNotification) returns nothing, since it is abstract and every
            // instance is of a subclass.
            return allKnowledge.Where(knowledge => knowledge.GetType() == type).ToList();
        }

        public List<Knowledge> GetAllKnowledge()
        {
            // Returns the live list, so a caller that changes it bypasses the stale flag.
            return allKnowledge;
        }

        public List<Knowledge> GetOrderedKnowledge()
        {
            // Callers share the cached list itself until the next rebuild.
            if (this.orderedKnowledge != null && !this.orderedListDirty)
                return this.orderedKnowledge;

            this.orderedKnowledge = new List<Knowledge>();
            // One counter per group slot 0 to 7; knowledgeOrder never exceeds 7, so eight entries
            // cover every case.
            List<int> orderCounts = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };

            foreach (Knowledge knowledge in allKnowledge)
            {
                int knowledgeOrder;
                // Unlisted kinds share slot 7 with personal cards; inside a group, cards keep
                // their order from allKnowledge because each one is inserted at its group's end.
                if (knowledge is KnowledgeMagic)
                    knowledgeOrder = 0;
                else if (knowledge is KnowledgeReligion)
                    knowledgeOrder = 1;
                else if (knowledge is KnowledgeBattle)
                    knowledgeOrder = 2;
                else if (knowledge is KnowledgeNature)
                    knowledgeOrder = 3;
                else if (knowledge is KnowledgeBeauty)
                    knowledgeOrder = 4;
                else if (knowledge is KnowledgeArt)
                    knowledgeOrder = 5;
                else if (knowledge is KnowledgeRomance)
                    knowledgeOrder = 6;
                else if (knowledge is KnowledgePersonal)
                    knowledgeOrder = 7;
                else
                    knowledgeOrder = 7;

                // Sums the counts of this and all earlier kinds to find where this kind's group ends.
                // Example: counts 2,1,0,... put a religion card at index 2+1=3, after the existing
                // religion card.
                int totalCounts = 0;
                for (int k = 0; k <= knowledgeOrder; k++)
                    totalCounts += orderCounts[k];

                // Inserting at a group's end pushes every later group one place right, so the
                // groups stay contiguous.
                orderedKnowledge.Insert(totalCounts, knowledge);
                orderCounts[knowledgeOrder]++;
            }
            this.orderedListDirty = false;

            return orderedKnowledge;
        }

        public void ProcessKnowledgeNotifications(float hours)
        {
            // With the feature off, nothing is checked and lastDateChecked stays unchanged.
            if (!Constants.FeatureToggles.KnowledgeSystem)
                return;

            // Runs at most once per game date; two 3-hour passes on the same day trigger only one
            // check.
            if (this.lastDateChecked != null && Game.Instance.Now.IsSameDate(this.lastDateChecked))
                return;

            foreach (Knowledge knowledge in allKnowledge)
            {
                // Only reminder-carrying cards take part, and ShouldNotify updates their stored
                // dates as a side effect.
                KnowledgeNotification knowledgeNotification = knowledge as KnowledgeNotification;

                if (knowledgeNotification != null && knowledgeNotification.ShouldNotify())
                {
                    // The notification is dated at the event date, not at today's date.
                    Game.Instance.AddNotification(knowledgeNotification.knowledgeNotification.text, NotificationCategory.Knowledge, knowledgeNotification.knowledgeNotification.eventDate,
                        () =>
                        {
                            HUDController.Instance.SetTabKnowledge();
                        });
                }
            }

            this.lastDateChecked = new WorldDate(Game.Instance.Now);
        }

        public void OnNewGame()
        {
            // All three starter cards share this one Memory object.
            Memory memory = new Memory(MemoryType.Insult, Game.Instance.player, Game.Instance.player.currentLocation, null, "", null, 0);
            // These additions go straight to the list, so the new-knowledge notification is
            // skipped; the ordered cache is marked stale after them.
            allKnowledge.Add(new KnowledgePersonal(memory, "Insult",
                   "Basic knowledge on how to insult someone.", "perception", null, false, new ReactionTellInsult()));
            allKnowledge.Add(new KnowledgePersonal(memory, "Flatter",
                   "Basic knowledge on flattering someone.", "perception", null, false, new ReactionTellFlatter()));
            allKnowledge.Add(new KnowledgePersonal(memory, "Compliment",
                   "Basic knowledge on offering a compliment.", "perception", null, false, new ReactionTellCompliment()));
            orderedListDirty = true;
        }

        /// <summary>
        /// Create a new row for ISaveable
        /// </summary>
        /// <returns>The data row.</returns>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // A card found in both lists is written once, since its CreateDataRow returns the id
            // already given on the first visit.
            foreach (ISaveable allK in allKnowledge)
                row.allKnowledge.Add((allK.CreateDataRow()));
            foreach (ISaveable ordK in orderedKnowledge)
                row.orderedKnowledge.Add((ordK.CreateDataRow()));
            // 0 stands for no date.
            row.lastDateChecked = this.lastDateChecked == null ? 0 : this.lastDateChecked.CreateDataRow();
            row.orderedListDirty = this.orderedListDirty;

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow knowledgeRow = row as DataRow;
            // Appends to the lists, so it relies on Extract having built a manager whose lists
            // start empty; any id that does not resolve to a Knowledge is added as null by the as
            // cast.
            foreach (ulong allId in knowledgeRow.allKnowledge)
                this.allKnowledge.Add(GameSaveSystem.GetById(allId) as Knowledge);
            foreach (ulong ordId in knowledgeRow.orderedKnowledge)
                this.orderedKnowledge.Add(GameSaveSystem.GetById(ordId) as Knowledge);
            this.lastDateChecked = GameSaveSystem.GetById(knowledgeRow.lastDateChecked) as WorldDate;
        }

        /// <summary>
        /// Serialized data row
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public List<ulong> allKnowledge = new List<ulong>();
            public List<ulong> orderedKnowledge = new List<ulong>();
            public ulong lastDateChecked;
            public bool orderedListDirty;

            /// <summary>
            /// Initializes a new instance of the <see cref="Archmage.KnowledgeManager.DataRow"/> class.
            /// </summary>
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Extract this data row instance.
            /// </summary>
            public override ISaveable Extract()
            {
                // Restoring the flag decides whether the loaded ordered list is used as-is or
                // rebuilt; the constructor also subscribes the loaded manager to events.
                return new KnowledgeManager()
                {
                    orderedListDirty = this.orderedListDirty
                };
            }
        }
    }
}
