/*
 * Gathers legacy scoring pieces. GreatPersonLegacyManager keeps a static list of great-person
 * templates that can be sorted by score. LegacyManager holds the saved PlayerLegacy and builds
 * sorted payload lists that pair the player with rivals or with great people. GetFullLegacyScore
 * combines four component scores with fixed weights, and CharacterExtensions derives a character's
 * renown from how the residents of each town regard them.
 */
using System;
using System.Collections.Generic;
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.Legacy
{
    /// <summary>
    /// Serialized data: a named adjustment with a Range and a float odds value.
    /// </summary>
    [Serializable]
    public class LegacyScoreAdjustment
    {
        #region Serialized
        
        [SerializeField] public string name;
        [SerializeField] public Range adjustmentRange;
        [SerializeField] public float oddsToGet;

        #endregion
    }

    [CommandPrefix("GreatPersonLegacyManager.")]
    public class GreatPersonLegacyManager
    {
        #region Serialized

        /// <summary>
        /// Not saved; AddGreatPersonLegacyTemplate fills it at runtime.
        /// </summary>
        [NonSerialized] private List<GreatPersonLegacyTemplate> greatPersonLegacyTemplates = new List<GreatPersonLegacyTemplate>();

        #endregion
        
        #region Instances
        [NonSerialized] private static GreatPersonLegacyManager instance = new GreatPersonLegacyManager();
        #endregion

        #region Static Util
        
        public static void AddGreatPersonLegacyTemplate(GreatPersonLegacyTemplate template)
        {
            instance.greatPersonLegacyTemplates.Add(template);
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later sorts and additions.
        /// </summary>
        public static List<GreatPersonLegacyTemplate> GetGreatPersonLegacies()
        {
            return instance.greatPersonLegacyTemplates;
        }

        /// <summary>
        /// Sorts in place with the highest legacyScore first; call it after all templates are
        /// added.
        /// </summary>
        public static void SortGreatPersonLegacyTemplates()
        {
            instance.greatPersonLegacyTemplates.Sort(SortingAlgorithm);
        }

        private static int SortingAlgorithm(GreatPersonLegacyTemplate a, GreatPersonLegacyTemplate b)
        {
            // b - a puts higher scores first: with a=10 and b=30 the result is 20, so b sorts
            // ahead of a. List.Sort is not stable, so ties can come out in any order.
            return b.legacyScore - a.legacyScore;
        }

        public static void DisposeTemplates()
        {
            instance.greatPersonLegacyTemplates.Clear();
        }
                
        #endregion
    }

    [Serializable]
    public class GreatPersonLegacyTemplate
    {
        #region Serialized
        
        [SerializeField] public string guid;
        [SerializeField] public string name;
        [SerializeField] public string description;
        [SerializeField] public string lifespan;
        [SerializeField] public int legacyScore;
        [SerializeField] public string image;
        
        #endregion
    }

    public static class GreatPersonLegacyTemplateExtensions
    {
        /// <summary>
        /// Sets score, lifespan, image and name; description and rendererType are left for the
        /// caller.
        /// </summary>
        public static LegacyPayload GetLegacyPayload(this GreatPersonLegacyTemplate legacyTemplate)
        {
            return new LegacyPayload
            {
                legacyScore = legacyTemplate.legacyScore,
                lifespanText = legacyTemplate.lifespan,
                imagePath = legacyTemplate.image,
                name = legacyTemplate.name
            };
        }
    }

    [Serializable]
    public class LegacyManager
    {
        #region Serialized

        /// <summary>
        /// The only saved field; Load replaces the whole instance with the deserialized one.
        /// </summary>
        [SerializeField] private PlayerLegacy playerLegacy = new PlayerLegacy();

        #endregion

        #region Instances

        [NonSerialized] private static LegacyManager instance = new LegacyManager();

        #endregion

        #region Static Util

        public static PlayerLegacy GetPlayerLegacy()
        {
            return instance.playerLegacy;
        }

        public static LegacyPayload GetPlayerLegacyPayload()
        {
            return instance.playerLegacy.GetLegacyPayload();
        }

        /// <summary>
        /// Adds the base score to the renown, affluence and power scores weighted by 45, 15 and 30
        /// through ToPercent. Each weighted term is cast to int on its own, truncating toward zero
        /// before the sum.
        /// </summary>
        public static int GetFullLegacyScore(int baseLegacyScore, int renownScore, int affluenceScore, int powerScore)
        {
            return baseLegacyScore + 
                   (int)(renownScore * 45f.ToPercent()) + 
                   (int)(affluenceScore * 15f.ToPercent()) + 
                   (int)(powerScore * 30f.ToPercent());
        }
        
        /// <summary>
        /// The player and every rival get the label "RivalFromCharacter" and are sorted together by
        /// descending legacyScore.
        /// </summary>
        public static List<LegacyPayload> GetRivalAndPlayerLegacyPayloadsSorted()
        {
            var payloads = new List<LegacyPayload>();
            var playerLegacyPayload = GetPlayerLegacyPayload();
            playerLegacyPayload.rendererType = "RivalFromCharacter";
            payloads.Add(playerLegacyPayload);
            
            var rivalLegacies = RivalLegacyManager.GetAllRivalLegacies();
            for (int i = 0; i < rivalLegacies.Count; i++)
            {
                var rivalLegacy = rivalLegacies[i];
                var payload = rivalLegacy.GetLegacyPayload();
                payload.rendererType = "RivalFromCharacter";
                payloads.Add(payload);
            }
            
            payloads.Sort(SortLegacies);
            return payloads;
        }

        /// <summary>
        /// Unlike in the rival list, great people get their own renderer label and their
        /// description copied in, since GetLegacyPayload does not set it.
        /// </summary>
        public static List<LegacyPayload> GetAllTimeAndPlayerLegacyPayloadsSorted()
        {
            var payloads = new List<LegacyPayload>();
            var playerLegacyPayload = GetPlayerLegacyPayload();
            playerLegacyPayload.rendererType = "AllTimeFromCharacter";
            payloads.Add(playerLegacyPayload);
            
            var greatPeopleLegacies = GreatPersonLegacyManager.GetGreatPersonLegacies();
            for (int i = 0; i < greatPeopleLegacies.Count; i++)
            {
                var greatPersonLegacyTemplate = greatPeopleLegacies[i];
                var payload = greatPersonLegacyTemplate.GetLegacyPayload();
                payload.rendererType = "AllTimeFromGreatPerson";
                payload.description = greatPersonLegacyTemplate.description;
                payloads.Add(payload);
            }
            
            payloads.Sort(SortLegacies);
            return payloads;
        }

        private static int SortLegacies(LegacyPayload a, LegacyPayload b)
        {
            return b.legacyScore - a.legacyScore;
        }
        
        /// <summary>
        /// Afterwards the fresh instance holds a new, empty PlayerLegacy.
        /// </summary>
        public static void DisposeInstances()
        {
            instance.playerLegacy = null;
            
            instance = new LegacyManager();
        }
        
        public static void Load(string json)
        {
            instance = JsonUtility.FromJson<LegacyManager>(json);
        }
        
        public static string Save(bool prettyPrint = true)
        {
            return JsonUtility.ToJson(instance, prettyPrint);
        }

        #endregion
    }

    public static class LegacyScoreType
    {
        #region Serialized

        public static string Renown = "Renown";
        public static string BaseLegacy = "BaseLegacy";
        public static string Affluence = "Affluence";
        public static string Power = "Power";

        #endregion
    }

    public static class CharacterExtensions
    {
        public static RivalLegacy GetLegacy(this Character character)
        {
            return RivalLegacyManager.GetLegacyManagerForCharacter(character);
        }
        
        /// <summary>
        /// Adds positive and negative regard from every town, so negative regard raises renown as
        /// much as positive regard does; a town with 40 positive and 10 negative adds 50.
        /// </summary>
        public static int GetWorldRenown(this Character character)
        {
            var renown = 0;
            var towns = Game.Instance.world.towns;
            var worldPopulation = Game.Instance.world.GetWorldPopulation();
            foreach (var town in towns)
            {
                var regardInfo = character.GetTownRegardInfo(town);
                var regardSum = regardInfo.regardPositive + regardInfo.regardNegative;
                renown += regardSum;
            }
            
            return renown;
        }

        /// <summary>
        /// For each character whose hometown is this town and who has a relationship to target, a
        /// positive strength adds to positive regard and a negative strength adds its magnitude to
        /// negative regard; zero and missing relationships add nothing. Strengths 20, -5 and 0 give
        /// 20 and 5. Each total then passes through Clamp(0, 99999).
        /// </summary>
        public static RegardInfo GetTownRegardInfo(this Character target, Town town)
        {
            int regardPositive;
            int regardNegative;
            {
                var positiveRegards = 0;
                var negativeRegards = 0;
                foreach (var character in town.GetAllCharactersWithHometown())
                {
                    var relationship = character.GetRelationship(target);
                    if (relationship == null)
                        continue;
                    
                    if (relationship.strength > 0)
                    {
                        positiveRegards += (int)relationship.strength;
                    }
                    else if (relationship.strength < 0)
                    {
                        negativeRegards += -(int)relationship.strength;
                    }
                }

                var rawRegardPositive = positiveRegards + 0;
                var rawRegardNegative = negativeRegards + 0;
                regardPositive = rawRegardPositive.Clamp(0, 99999);
                regardNegative = rawRegardNegative.Clamp(0, 99999);
            }

            return new RegardInfo(regardPositive, regardNegative);
        }
    }
}
