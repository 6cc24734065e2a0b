/*
 * Owns every rival legacy through one private static instance and moves them forward in monthly
 * steps. UpdateLegaciesToTime walks the scheduled update times up to a given date. For each period
 * it asks GameStatsTracker how the player's four legacy stats changed and what they stand at now,
 * then passes both to each rival's Process. Rivals live in a serialized list plus an id index and
 * a highest-id counter that are not serialized, so Load rebuilds those two. New rivals are created
 * on demand per character, and Disable stops both creation and updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameStats;
using Archmage.NPCs;
using Defiance;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Archmage.Legacy
{
    [Serializable]
    public class RivalLegacyManager
    {
        /// <summary>
        /// Once set, GetLegacyManagerForCharacter returns null, UpdateLegaciesToTime does nothing
        /// and IsPlayerAwareOfRivals reports false.
        /// </summary>
        [SerializeField] private bool rivalsFeatureIsDisabled;
        [SerializeField] List<RivalLegacy> rivalLegacies = new List<RivalLegacy>();
        /// <summary>
        /// When the next monthly update is due; UpdateLegaciesToTime moves it forward.
        /// </summary>
        [SerializeField] private WorldDate nextUpdateTime;
        [SerializeField] private bool isPlayerAwareOfRivals;

        /// <summary>
        /// Id lookup used by GetLegacyManagerById; filled by AddLegacyManager and by Load.
        /// </summary>
        [NonSerialized] Dictionary<int, RivalLegacy> rivalLegaciesById = new Dictionary<int, RivalLegacy>();
        /// <summary>
        /// Starts at -1, so the first created rival gets id 0.
        /// </summary>
        [NonSerialized] int highestRivalLegacyId = -1;
        /// <summary>
        /// Raised once per UpdateLegaciesToTime call that processed at least one period.
        /// </summary>
        public static event Action LegaciesUpdated;


        public static void Initialize(WorldDate worldDate)
        {
            // A new WorldDate is built from worldDate before AddMinutes and SetToBeginningOfDay
            // act on it, so the first update falls at the start of the day one configured delay
            // later.
            Instance.nextUpdateTime = new WorldDate(worldDate);
            Instance.nextUpdateTime.AddMinutes(Settings.RivalLegaciesDelayUntilFirstUpdate);
            Instance.nextUpdateTime.SetToBeginningOfDay();
        }

        public static void Disable()
        {
            Instance.rivalsFeatureIsDisabled = true;
        }

        /// <summary>
        /// Load and DisposeInstances replace this whole object; every static method works on
        /// whichever instance is current.
        /// </summary>
        [NonSerialized] private static RivalLegacyManager Instance = new RivalLegacyManager();

        [ForBackwardsCompatabilityWith(0, 2, 5, "September 15, 2023")]
        public static void InitializeFromSaveBeforeLegacies()
        {
            if (Game.Instance.player == null)
            {
                //We're still in initial prologue, we haven't created the player yet, so we need to break out
                return;
            }
            
            Initialize(Game.Instance.Now);
            List<Character> availableCharacters = new List<Character>(Characters.GetAllCharacters());
            // Up to three characters get rivals; the loop stops early when none are left, and
            // nothing is created while the feature is disabled.
            for (int i = 0; i < 3; i++)
            {
                if (availableCharacters.Count == 0)
                {
                    break;
                }
                var character = availableCharacters.Take();
                GetLegacyManagerForCharacter(character);
            }
        }

        public static RivalLegacy GetLegacyManagerById(int targetId)
        {
            if (Instance.rivalLegaciesById.TryGetValue(targetId, out RivalLegacy legacyManager))
            {
                return legacyManager;
            }

            throw new Exception("Could not find RivalLegacy with id:" + targetId);
        }

        public static List<RivalLegacy> GetAllRivalLegacies()
        {
            // The live list is returned, so a caller's changes to it affect the manager.
            return Instance.rivalLegacies;
        }

        public static bool IsCharacterRival(int characterId)
        {
            foreach (var rivalLegacy in GetAllRivalLegacies())
            {
                if (characterId == rivalLegacy.characterId)
                {
                    return true;
                }
            }

            return false;
        }
        
        public static RivalLegacy GetLegacyManagerForCharacter(Character character)
        {
            if (Instance.rivalsFeatureIsDisabled)
            {
                return null;
            }
            
            // A linear search by characterId; a character with no rival yet gets a new one below.
            for (int i = 0; i < Instance.rivalLegacies.Count; i++)
            {
                var legacyManager = Instance.rivalLegacies[i];
                if (legacyManager.characterId == character.characterId)
                {
                    return legacyManager;
                }
            }

            return CreateNewLegacy(character);
        }

        private static RivalLegacy CreateNewLegacy(Character character)
        {
            // Incrementing first keeps ids unique, since highestRivalLegacyId tracks the largest
            // id added or loaded.
            Instance.highestRivalLegacyId++;
            var legacy = new RivalLegacy()
            {
                rivalLegacyId = Instance.highestRivalLegacyId, characterId = character.characterId,
                scores = new SerializableDictionary<string, int>()
            };
            // All four score keys start at 0, so GetLegacyPayload can read them directly.
            legacy.scores.TryAdd(LegacyScoreType.BaseLegacy, 0);
            legacy.scores.TryAdd(LegacyScoreType.Affluence, 0);
            legacy.scores.TryAdd(LegacyScoreType.Power, 0);
            legacy.scores.TryAdd(LegacyScoreType.Renown, 0);
            List<string> scores = new List<string>()
            {
                LegacyScoreType.BaseLegacy, LegacyScoreType.Affluence, LegacyScoreType.Power, LegacyScoreType.Renown
            };
            // excelsInScore and strugglesInScore are each taken from this four-entry list.
            legacy.excelsInScore = scores.Take();
            legacy.strugglesInScore = scores.Take();
            AddLegacyManager(legacy);
            return legacy;
        }

        public static void AddLegacyManager(RivalLegacy rivalLegacy)
        {
            Instance.rivalLegacies.Add(rivalLegacy);
            // Dictionary.Add throws on a duplicate rivalLegacyId, so the same id cannot be added
            // twice.
            Instance.rivalLegaciesById.Add(rivalLegacy.rivalLegacyId, rivalLegacy);
            // Keeps the counter at or above ids supplied from outside, so CreateNewLegacy does not
            // reuse them.
            if (rivalLegacy.rivalLegacyId > Instance.highestRivalLegacyId)
            {
                Instance.highestRivalLegacyId = rivalLegacy.rivalLegacyId;
            }
        }

        public static void RemoveLegacyManager(RivalLegacy rivalLegacy)
        {
            Instance.rivalLegacies.Remove(rivalLegacy);
            // highestRivalLegacyId is left unchanged, so a removed id is not handed out again.
            Instance.rivalLegaciesById.Remove(rivalLegacy.rivalLegacyId);
        }
    

        public static void UpdateLegaciesToTime(WorldDate newTime)
        {
            if (Instance.rivalsFeatureIsDisabled)
            {
                return;
            }
            int instances = 0;
            // Each pass covers one period. It starts at the scheduled time, moves the schedule
            // ahead by one interval snapped to the start of a month, and processes up to that new
            // time or newTime, whichever is earlier. Several passes run when newTime lies more
            // than one interval past the schedule.
            while (Instance.nextUpdateTime <= newTime)
            {
                WorldDate previousUpdateTime = new WorldDate(Instance.nextUpdateTime);
                Instance.nextUpdateTime.AddMinutes(Settings.RivalLegaciesUpdateInterval);
                Instance.nextUpdateTime.SetToBeginningOfMonth();
                
                if (Instance.rivalLegacies.Count == 0)
                {
                    // With no rivals the schedule still moves forward, but nothing is processed or
                    // counted.
                    continue;
                }

                instances++;
                WorldDate periodEnd = Instance.nextUpdateTime <= newTime ? new WorldDate(Instance.nextUpdateTime) : newTime;
                CalculateLegacyStatValueChanges(periodEnd, previousUpdateTime);
            }

            if (instances > 0)
            {
                // Awareness is set to true only here, once a period has been processed.
                Instance.isPlayerAwareOfRivals = true;
                LegaciesUpdated?.Invoke();
            }
        }

        public static void UpdateLegacyStats(WorldDate newTime)
        {
            // Processes the stretch from the scheduled next update to newTime without moving the
            // schedule or raising LegaciesUpdated.
            var legacyUpdateTime = new WorldDate(Instance.nextUpdateTime);
            CalculateLegacyStatValueChanges(newTime, legacyUpdateTime);
        }

        /// <summary>
        /// The parameter list takes the end date first and the start date second.
        /// </summary>
        private static void CalculateLegacyStatValueChanges(WorldDate newTime, WorldDate previousUpdateTime)
        {
            Dictionary<string, int> changeInLegacyScores = new Dictionary<string, int>()
            {
                {
                    LegacyScoreType.BaseLegacy,
                    GameStatsTracker.GetValueChangeBetweenDates("BaseLegacy", previousUpdateTime, newTime)
                },
                {
                    LegacyScoreType.Affluence,
                    GameStatsTracker.GetValueChangeBetweenDates("Affluence", previousUpdateTime, newTime)
                },
                {
                    LegacyScoreType.Renown,
                    GameStatsTracker.GetValueChangeBetweenDates("Renown", previousUpdateTime, newTime)
                },
                {
                    LegacyScoreType.Power,
                    GameStatsTracker.GetValueChangeBetweenDates("Power", previousUpdateTime, newTime)
                }
            }; //This is how much we increased by based off of the input time.
            Dictionary<string, int> currentLegacyScores = new Dictionary<string, int>()
            {
                {
                    LegacyScoreType.BaseLegacy,
                    GameStatsTracker.GetValueOfTypeAsOfDate("BaseLegacy", newTime)
                },
                {
                    LegacyScoreType.Affluence,
                    GameStatsTracker.GetValueOfTypeAsOfDate("Affluence", newTime)
                },
                {
                    LegacyScoreType.Renown,
                    GameStatsTracker.GetValueOfTypeAsOfDate("Renown", newTime)
                },
                {
                    LegacyScoreType.Power,
                    GameStatsTracker.GetValueOfTypeAsOfDate("Power", newTime)
                }
            }; //The player's current score this needs to be current score so we can compare our rivals encourage them to catch up if starting way behind
            string scoreWithLargestIncrease = null;
            // Only a strictly positive increase can be chosen, and ties keep the first score met.
            // If nothing rose, null reaches Process, so no score counts as the player's largest
            // gain.
            int largestIncrease = 0;
            foreach (var scoreChange in changeInLegacyScores)
            {
                if (scoreChange.Value > largestIncrease)
                {
                    scoreWithLargestIncrease = scoreChange.Key;
                    largestIncrease = scoreChange.Value;
                }
            }

            for (int i = 0; i < Instance.rivalLegacies.Count; i++)
            {
                Instance.rivalLegacies[i].Process(changeInLegacyScores, currentLegacyScores, scoreWithLargestIncrease);
            }
        }

        public static bool IsPlayerAwareOfRivals()
        {
            return !Instance.rivalsFeatureIsDisabled && Instance.isPlayerAwareOfRivals;
        }

        public static void DisposeInstances()
        {
            Instance.rivalLegacies.Clear();
            Instance.rivalLegaciesById.Clear();
            Instance.highestRivalLegacyId = -1;
            // Clearing the event drops all subscribers, so handlers from an earlier session are
            // not raised.
            LegaciesUpdated = null;
            // Clearing before replacing also empties the old list for anyone still holding it from
            // GetAllRivalLegacies.
            Instance = new RivalLegacyManager();
        }
        
        public static void Load(string json)
        {
            Instance = JsonUtility.FromJson<RivalLegacyManager>(json);
            // The id index and highest id are not in the JSON, so they are rebuilt here from the
            // loaded list.
            foreach (var legacyManger in Instance.rivalLegacies)
            {
                Instance.rivalLegaciesById.Add(legacyManger.rivalLegacyId, legacyManger);
                if (legacyManger.rivalLegacyId > Instance.highestRivalLegacyId)
                {
                    Instance.highestRivalLegacyId = legacyManger.rivalLegacyId;
                }
            }
        }
        
        public static string Save(bool prettyPrint = true)
        {
            // Only the SerializeField fields are written: the disabled flag, the rival list, the
            // next update time and the awareness flag.
            return JsonUtility.ToJson(Instance, prettyPrint);
        }
    }
}
