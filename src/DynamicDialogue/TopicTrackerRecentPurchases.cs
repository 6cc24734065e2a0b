/*
 * Tracks purchases made from each NPC so dialogue can react to how much the player last spent
 * there. A static Building.ItemPurchased handler, hooked up in the constructor, appends a dated
 * purchase record under the buyer character's id. Topic checks look up the current NPC, take the
 * newest purchase and compare its cost against two design thresholds that LoadDesignData reads
 * from JSON. Purchase history goes through SaveData and LoadData, while Dispose starts a fresh
 * history.
 */
using UnityEngine;
using System;
using System.Linq;
using Archmage.GameSaveSystems;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerRecentPurchases : TopicTracker
    {
        [Serializable]
        public class NPCPurchaseData
        {
            /// <summary>
            /// Maps a character id to that character's purchase records, in the order they were
            /// added.
            /// </summary>
            public SerializableDictionary<int, SerializableList<PurchaseData>> characterPurchaseData = new SerializableDictionary<int, SerializableList<PurchaseData>>();
        }

        [Serializable]
        public class PurchaseData
        {
            public WorldDate dateOfPurchase;
            public string itemPurchased;
            public int goldCost;
        }

        [Serializable]
        public class TopicTrackerSaveDataRecentPurchases : TopicTracker.TopicTrackerSaveData
        {
            public NPCPurchaseData data;
        }

        [SerializeField]
        private int smallThreshold;

        [SerializeField]
        private int largeThreshold;

        private NPCPurchaseData data = new NPCPurchaseData();

        public TopicTrackerRecentPurchases()
        {
            Building.ItemPurchased += ProcessNPCPurchase;
        }

        ~TopicTrackerRecentPurchases()
        {
            Building.ItemPurchased -= ProcessNPCPurchase;
        }

        /// <summary>
        /// The topic string is ignored; the topic holds whenever the current NPC has at least one
        /// recorded purchase.
        /// </summary>
        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null)
            {
                return false;
            }
            Character npc = Game.Instance.CurrentNPC;
            if (npc == null)
            {
                return false;
            }
            return data.characterPurchaseData.ContainsKey(npc.characterId);
        }

        public override bool IsValidForDialogueLine(string topic)
        {
            // Game.Instance is not null-checked here; no current NPC allows no line.
            Character npc = Game.Instance.CurrentNPC;
            if (npc == null || !data.characterPurchaseData.ContainsKey(npc.characterId))
            {
                return false;
            }
            // Sorted newest first. The list is not empty here, because a key is only added
            // together with its first purchase, so First() has an element.
            var purchases = data.characterPurchaseData[npc.characterId].GetList().OrderByDescending(x => x.dateOfPurchase);
            var mostRecentDate = purchases.First().dateOfPurchase;

            // there may have been multiple recent purchases executed in a row
            var mostRecentPurchase = purchases.Where(x => x.dateOfPurchase == mostRecentDate).OrderByDescending(x => x.goldCost).First();

            int lastPurchaseGoldValue = mostRecentPurchase.goldCost;
            // Example with smallThreshold 50 and largeThreshold 200: a cost of 50 is Small, 51 to
            // 199 is Medium, and 200 or more is Large. Topic names match without regard to case,
            // and any other topic gives false.
            if (topic.Equals("Small", StringComparison.OrdinalIgnoreCase))
            {
                return lastPurchaseGoldValue <= smallThreshold;
            }
            else if (topic.Equals("Medium", StringComparison.OrdinalIgnoreCase))
            {
                return lastPurchaseGoldValue > smallThreshold && lastPurchaseGoldValue < largeThreshold;
            }
            else if (topic.Equals("Large", StringComparison.OrdinalIgnoreCase))
            {
                return lastPurchaseGoldValue >= largeThreshold;
            }

            return false;
        }

        /// <summary>
        /// Records the current world time, the item's name and the cost under the buying
        /// character's id, creating that character's list on its first purchase.
        /// </summary>
        private void ProcessNPCPurchase(Character character, Item item, int cost)
        {
            PurchaseData newPurchase = new PurchaseData
            {
                dateOfPurchase = Game.Instance.Now,
                itemPurchased = item.name,
                goldCost = cost
            };

            if (data.characterPurchaseData.ContainsKey(character.characterId))
            {
                data.characterPurchaseData[character.characterId].Add(newPurchase);
            }
            else
            {
                var purchaseData = new SerializableList<PurchaseData>();
                purchaseData.Add(newPurchase);
                data.characterPurchaseData.TryAdd(character.characterId, purchaseData);
            }
        }

        public override void LoadDesignData()
        {
            // Only the two thresholds are copied from the instance read from JSON. That temporary
            // instance's purchase handler is detached so it stops receiving events.
            var json = ResourceLoader.GetFileContents("Data/DynamicDialogue/RecentPurchasesTracker", false);
            var data = JsonUtility.FromJson<TopicTrackerRecentPurchases>(json);
            Building.ItemPurchased -= data.ProcessNPCPurchase;
            this.smallThreshold = data.smallThreshold;
            this.largeThreshold = data.largeThreshold;
        }

        /// <summary>
        /// The live data object is handed out, not a copy, so later purchases also show up in the
        /// returned save data.
        /// </summary>
        public TopicTrackerSaveDataRecentPurchases SaveData()
        {
            var saveData = new TopicTrackerSaveDataRecentPurchases();
            saveData.id = "Purchases";
            saveData.data = data;
            return saveData;
        }

        /// <summary>
        /// A null save gives an empty history instead of keeping the current one.
        /// </summary>
        public void LoadData(TopicTrackerSaveDataRecentPurchases saveData)
        {
            if (saveData == null)
            {
                data = new NPCPurchaseData();
                return;
            }
            data = saveData.data;
        }

        public override void Dispose()
        {
            data = new NPCPurchaseData();
        }
    }
}
