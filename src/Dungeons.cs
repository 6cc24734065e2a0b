/** Unity Namespaces. */
using UnityEngine;
using UnityEngine.UI;

/** System Namespaces. */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Defiance;
using Random = System.Random;

namespace Archmage
{
    [System.Serializable]
    public class Dungeons
    {
        /// <summary>
        /// The dungeon list, the current dungeon id and the three position fields below are
        /// serialized. The id cache and highestDungeonId are rebuilt from the list after loading.
        /// </summary>
        [SerializeField] private List<Dungeon> dungeons = new List<Dungeon>();
        /// <summary>
        /// A value of -1 marks that the player is in no dungeon. ResetCurrentDungeon and Dispose
        /// return to -1.
        /// </summary>
        [SerializeField] private int playerCurrentlyInDungeon = -1;

        /// <summary>
        /// Cached dictionary of dungeons.
        /// </summary>
        [System.NonSerialized]
        private Dictionary<int, Dungeon> dungeonsById = new Dictionary<int, Dungeon>();

        /// <summary>
        /// Highest dungeon id in use, for quicker adds.
        /// </summary>
        [System.NonSerialized]
        private int highestDungeonId = -1;

        /// <summary>
        /// The current dungeon the player is in.
        /// </summary>
        [System.NonSerialized]
        public static Dungeon CurrentDungeon;

        /// <summary>
        /// Loads the dungeons from json.
        /// </summary>
        /// <param name="json">Json.</param>
        public static void Load(string json)
        {
            // JsonUtility.FromJson replaces the shared static instance, so any dungeon cached
            // before this call is no longer reachable through the static methods.
            Dungeons.instance = JsonUtility.FromJson<Dungeons>(json);
            List<Lair> lairs = Lairs.GetAllLairs();

            /** Run setup on dungeon levels, dungeons, etc. */
            foreach (Dungeon dungeon in Dungeons.instance.dungeons)
            {
                // Each loaded dungeon goes through Add, which both indexes it by id and raises
                // highestDungeonId. For example, loaded ids 0 and 3 leave the counter at 3, so the
                // next AddNewDungeon assigns 4.
                dungeon.Setup();
                Add(dungeon);

                /** Associate the lair and dungeon. */
                foreach (Lair lair in lairs)
                {
                    // Every lair is tested against every dungeon. When a second lair carries the
                    // same dungeonId, only an error is logged, and the first link is kept.
                    if (lair.dungeonId == dungeon.id)
                    {
                        if (dungeon.lair != null)
                        {
                            Debug.LogError(string.Format("Dungeon {0} is already attached to lair {1}. Can't associate a lair to a dungeon more than once, why do multiple lairs have the same dungeon id?", dungeon.id, lair.id));
                        }
                        else
                        {
                            lair.dungeon = dungeon;
                            dungeon.lair = lair;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Must run after Load, because it looks the saved id up through the dictionary that Load
        /// fills.
        /// </summary>
        public static void PostLoadActions()
        {
            if (Dungeons.instance.playerCurrentlyInDungeon != -1)
            {
                Dungeons.CurrentDungeon = Dungeons.GetDungeonById(Dungeons.instance.playerCurrentlyInDungeon);

                // If the saved id matches no loaded dungeon, the stored position is reset to -1
                // and 0s instead of entering a dungeon.
                if (Dungeons.CurrentDungeon == null)
                {
                    Debug.LogError(string.Format("Player was last located in dungeon {0} however we failed to serialize this dungeon. Resetting player's current dungeon position.", Dungeons.instance.playerCurrentlyInDungeon));
                    Dungeons.instance.ResetCurrentDungeon();
                }
                else
                {
                    int x = Dungeons.instance.playerCurrentlyOnX;
                    int y = Dungeons.instance.playerCurrentlyOnY;
                    int level = Dungeons.instance.playerCurrentlyOnLevel;
                    Dungeons.CurrentDungeon.EnterDungeonDirectly(x, y, level);
                }
            }
        }

        /// <summary>
        /// Set by Save from the current card's dungeon level and coordinates, and read back by
        /// PostLoadActions to re-enter the dungeon at that card.
        /// </summary>
        [SerializeField] private int playerCurrentlyOnLevel = 0;
        [SerializeField] private int playerCurrentlyOnX = 0;
        [SerializeField] private int playerCurrentlyOnY = 0;

        private void ResetCurrentDungeon()
        {
            playerCurrentlyInDungeon = -1;
            playerCurrentlyOnLevel = 0;
            playerCurrentlyOnX = 0;
            playerCurrentlyOnY = 0;
        }

        public static void LeaveDungeon()
        {
            CurrentDungeon = null;
            instance.ResetCurrentDungeon();
        }

        /// <summary>
        /// Adds a new dungeon to the data structure.
        /// </summary>
        /// <param name="dungeon">Dungeon.</param>
        internal static void AddNewDungeon(Dungeon dungeon)
        {
            // The id is highestDungeonId plus one, so new ids follow the highest id ever added.
            // Removing a dungeon with Destroy does not lower the counter, so its id is not handed
            // out again.
            instance.highestDungeonId++;
            dungeon.id = instance.highestDungeonId;
            instance.dungeons.Add(dungeon);
            Add(dungeon);
        }

        /// <summary>
        /// Private add with editor level info.
        /// </summary>
        /// <param name="dungeon">Dungeon.</param>
        private static void Add(Dungeon dungeon)
        {
            // Dictionary.Add throws if the id is already present, so two dungeons with the same id
            // cannot both be cached.
            instance.dungeonsById.Add(dungeon.id, dungeon);

            if (dungeon.id > instance.highestDungeonId)
            {
                instance.highestDungeonId = dungeon.id;
            }
        }

        /// <summary>
        /// Gets the dungeon by identifier.
        /// </summary>
        /// <returns>The dungeon by identifier.</returns>
        /// <param name="dungeonId">Dungeon identifier.</param>
        public static Dungeon GetDungeonById(int dungeonId)
        {
            Dungeon result;
            // TryGetValue leaves result null when the id is unknown, so callers get null rather
            // than an exception.
            instance.dungeonsById.TryGetValue(dungeonId, out result);
            return result;
        }

        /// <summary>
        /// Encodes the Dungeons to a JSON string.
        /// </summary>
        /// <param name="prettyPrint">Encodes into new lines</param>
        public static string Save(bool prettyPrint = true)
        {
            // The current position is captured only while a dungeon is active. Otherwise the
            // serialized fields keep whatever LeaveDungeon or earlier saves left there.
            if (CurrentDungeon != null)
            {
                // StoreDifficultProcGenChanges runs on the current dungeon before its id and card
                // position are copied and the JSON is written.
                CurrentDungeon.StoreDifficultProcGenChanges();
                instance.playerCurrentlyInDungeon = CurrentDungeon.id;
                instance.playerCurrentlyOnLevel = CurrentDungeon.currentCard.dungeonLevel;
                instance.playerCurrentlyOnX = CurrentDungeon.currentCard.x;
                instance.playerCurrentlyOnY = CurrentDungeon.currentCard.y;
            }
            return JsonUtility.ToJson(Dungeons.instance, prettyPrint);
        }

        /// <summary>
        /// Every static method reads and writes through this single shared instance.
        /// </summary>
        [System.NonSerialized] private static Dungeons instance = new Dungeons();

        /// <summary>
        /// Disposes of all cached references.
        /// </summary>
        public static void Dispose()
        {
            // After the clears, the instance is replaced with a new one, whose field defaults are
            // -1 for the ids and 0 for the position, and CurrentDungeon is cleared as well.
            instance.dungeonsById.Clear();
            instance.dungeons.Clear();
            instance.highestDungeonId = -1;
            instance.playerCurrentlyInDungeon = -1;
            instance.playerCurrentlyOnLevel = -1;
            instance.playerCurrentlyOnX = -1;
            instance.playerCurrentlyOnY = -1;
            instance = new Dungeons();
            CurrentDungeon = null;
        }

        /// <summary>
        /// Gets every dungeon at a specific location.
        /// </summary>
        /// <param name="locationX">Location x.</param>
        /// <param name="locationY">Location y.</param>
        public static IEnumerable<Dungeon> GetDungeonsAt(int locationX, int locationY)
        {
            // Returns a new list each call, empty when no dungeon sits at the given x and y.
            List<Dungeon> result = new List<Dungeon>();

            foreach (Dungeon dungeon in Dungeons.instance.dungeons)
            {
                if (dungeon.x == locationX && dungeon.y == locationY)
                {
                    result.Add(dungeon);
                }
            }

            return result;
        }

        public static void Destroy(Dungeon dungeon)
        {
            // The dungeon is removed from both the cache and the list. CurrentDungeon and
            // highestDungeonId are left unchanged.
            instance.dungeonsById.Remove(dungeon.id);
            instance.dungeons.Remove(dungeon);
        }
    }
}
