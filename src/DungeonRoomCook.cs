/*
 * Counts, for one dungeon room recipe, how many queued room features carry each tag named by the
 * recipe's major decorators. The constructor seeds a zero count for each major's noun and for each
 * comma-separated entry of its includedTags. It then subscribes to the added-room-feature event,
 * so every later queued feature bumps the counts of its matching tags. Close removes that
 * subscription and is meant to pair with construction.
 */
using System.Collections.Generic;
using Defiance;
using UnityEngine;

namespace Archmage {
    public class DungeonRoomCook {
        private DungeonRoom recipe;
        private Dictionary<Decorator, int> counts;
        private Dictionary<string, int> tagCounts;

        public DungeonRoomCook(DungeonRoom recipe) {
            this.recipe = recipe;
            counts = new Dictionary<Decorator, int>();
            tagCounts = new Dictionary<string, int>();
            // A null recipe leaves both dictionaries empty and returns before the event listener
            // is added.
            if (recipe == null) {
                DLogger.Error(544, "Null recipe in DungeonRoomCook.", ProcessTag.NoMessage);
                return;
            }
            foreach (Decorator deco in recipe.majors) {
                if (deco == null) {
                    DLogger.Error(545, $"Null decorator requested in {recipe}'s list of majors.", ProcessTag.NoMessage);
                    continue;
                }
                // Tags shared by several majors are seeded once, so a duplicate never throws on
                // Add.
                if (deco.noun != "" && !tagCounts.ContainsKey(deco.noun)) {
                    tagCounts.Add(deco.noun, 0); 
                }
                if (deco.includedTags != "") {
                    string[] subtags = deco.includedTags.Split(',');
                    foreach(string stag in subtags) {
                        if (!tagCounts.ContainsKey(stag)) {
                            tagCounts.Add(stag, 0); 
                        }
                    }
                }
            }
            Messenger<RoomFeatureDungeon>.AddListener(Events.AddedRoomFeature, OnRoomFeatureQueued);
        }

        public void Close() {
            Messenger<RoomFeatureDungeon>.RemoveListener(Events.AddedRoomFeature, OnRoomFeatureQueued);
        }

        public RoomFeatureDungeon PickOne(List<RoomFeatureDungeon> options) {
            return null;
        }

        /// <summary>
        /// Only tags seeded by the constructor are counted; other tags on the feature are ignored.
        /// </summary>
        private void OnRoomFeatureQueued(RoomFeatureDungeon rf) {
            foreach(string tag in rf.tags) {
                if (tagCounts.ContainsKey(tag)) {
                    tagCounts[tag]++;
                }
            }
        }
    }
}
