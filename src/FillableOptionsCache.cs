/*
 * A single process-wide cache that turns each allowed/prohibited tag set into an integer ID and
 * memoizes the room features each ID permits. The memo is kept per room name and race name.
 * RegisterTags joins the two arrays into a recipe string, and identical recipes get the ID already
 * issued. GetOptionsFor builds its key from the ID, room name and race name. On a miss it queries
 * every decorator in the room's library for the race, then filters the results by the ID's tag
 * lists. ClearCache swaps in a fresh instance, so IDs and option lists issued before it are
 * unknown to the new one.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using System;

namespace Archmage {
    public class FillableOptionsCache {
        private static FillableOptionsCache _instance;
        private Dictionary<int, List<string>> allowed;
        private Dictionary<int, List<string>> prohibited;
        private Dictionary<string, int> recipeIndexes;
        private List<string> regionRecipes;
        /// <summary>
        /// Next ID to issue; IDs start at 0 and rise by one per distinct recipe.
        /// </summary>
        private int index = 0;
        private Dictionary<string, List<RoomFeatureDungeon>> cache;

        public static FillableOptionsCache Instance {
            get {
                if (_instance == null) {
                    _instance = new FillableOptionsCache();
                }
                return _instance;
            }
        }

        public static void ClearCache() {
            _instance = new FillableOptionsCache();
        }

        private FillableOptionsCache() {
            allowed = new Dictionary<int, List<string>>();
            prohibited = new Dictionary<int, List<string>>();
            recipeIndexes = new Dictionary<string, int>();
            regionRecipes = new List<string>();
            cache = new Dictionary<string, List<RoomFeatureDungeon>>();
            LogFile.Clear("CACHE_LOG");
            LogFile.Write("CACHE_LOG", $"Cache initialized at {System.DateTime.Now.ToString()}");
        }

        public int RegisterTags(string[] _allowed, string[] _prohibited) {
            string recipe = GetRegionRecipe(_allowed, _prohibited);
            if (recipeIndexes.ContainsKey(recipe)) {
                return recipeIndexes[recipe];
            }
            // The list and dictionaries all share the same index, so regionRecipes[id],
            // allowed[id] and prohibited[id] describe one recipe.
            regionRecipes.Add(recipe);
            recipeIndexes.Add(recipe, index);
            allowed.Add(index, new List<string>(_allowed));
            prohibited.Add(index, new List<string>(_prohibited));
            LogFile.Write("CACHE_LOG", $"Registered {index + 1}: {recipe}");
            // Post-increment returns the ID just stored, so the first recipe gets 0 even though
            // the log shows it as 1.
            return index++;
        }

        public List<RoomFeatureDungeon> GetOptionsFor(int recipeID, DungeonRoom room, DungeonRace race) {
            // Plain concatenation, e.g. ID 3, room "Hall", race "Orc" gives "3HallOrc".
            string key = recipeID.ToString() + room.name + race.name;
            if (cache.ContainsKey(key)) {
                // The same list instance is handed to every caller with this key.
                return cache[key];
            } else {
                List<RoomFeatureDungeon> options = DetermineAvailableOptions(recipeID, room, race);
                cache.Add(key, options);
                return cache[key];
            }
        }

        /// <summary>
        /// An option is kept when it matches at least one allowed entry and no prohibited entry. An
        /// empty allowed list therefore admits nothing.
        /// </summary>
        private List<RoomFeatureDungeon> DetermineAvailableOptions(int recipeID, DungeonRoom room, DungeonRace race) {
            List<RoomFeatureDungeon> global = new List<RoomFeatureDungeon>();
            List<RoomFeatureDungeon> localized = new List<RoomFeatureDungeon>();
            LogFile.Write("CACHE_LOG", $"Finding options for {recipeID}: {regionRecipes[recipeID]}");

            foreach (Decorator deco in room.library) {
                global.AddRange(deco.Query(race));
            }

            foreach(RoomFeatureDungeon option in global) {
                bool allow = false;
                foreach(string tag in allowed[recipeID]) {
                    // An entry with commas requires every subtag to be present, while a plain
                    // entry needs only that one tag.
                    if (tag.Contains(",")) { // multi-tag
                        if (MatchesAllSubtags(tag, option.tags)) {
                            allow = true;
                        }
                    } else if (option.tags.Contains(tag)) {
                        allow = true;
                    }
                }
                bool reject = false;
                foreach(string tag in prohibited[recipeID]) {
                    if (tag.Contains(",")) { // multi-tag
                        if (MatchesAllSubtags(tag, option.tags)) {
                            reject = true;
                            break;
                        }
                    } else if (option.tags.Contains(tag)) {
                        reject = true;
                        break;
                    }
                }
                if (allow && !reject) {
                    localized.Add(option);
                }
            }

            return localized;
        }

        /// <summary>
        /// For example, "wall,stone" against tags [wall, stone, moss] is true, and against [wall]
        /// it is false.
        /// </summary>
        private bool MatchesAllSubtags(string multitag, List<string> tags) {
            string[] subtags = multitag.Split(',');
            foreach(string stag in subtags) {
                if (!tags.Contains(stag)) {
                    return false;
                }
            }
            return true;
        }

        private string GetRegionRecipe(string[] allowed, string[] prohibited) {
            // Entries are joined with no separator, e.g. allowed {"a","b"} and prohibited {"c"}
            // give "ab--c", so {"ab"} yields the same recipe as {"a","b"}.
            return string.Join("", allowed) + "--" + string.Join("", prohibited);
        }
        
        public void LogCache(DungeonRoom room, DungeonRace race) {
            // Only keys already cached for this room and race are written, so the GetOptionsFor
            // call below is always a cache hit.
            if (Constants.generateDunGenDebugFiles) {
                foreach(string regionRecipe in regionRecipes) {
                    int recipeID = recipeIndexes[regionRecipe];
                    string key = recipeID.ToString() + room.name + race.name;
                    if (cache.ContainsKey(key)) {
                        List<RoomFeatureDungeon> options = GetOptionsFor(recipeID, room, race);
                        LogFile.Write("CachedOptions", $"Key: [{key}] -->\tAllowed: {allowed[recipeID].ListToString()}\tProhibited: {prohibited[recipeID].ListToString()}\n\t({(options.Select((RoomFeatureDungeon rf) => rf.GetName()).ToList()).ListToString()})\t[{options.Count}]");
                    }
                }
            }
        }
    }
}
