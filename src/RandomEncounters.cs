/*
 * Keeps a static catalogue of custom encounters loaded from JSON text assets and picks random ones
 * by encounter type and terrain. Loading fills two shared maps together, encounters by id and a
 * type-then-terrain index of ids, so every indexed id has an encounter. CheckForRandomEncounter
 * rolls a chance, collects ids for all terrains at a location, drops ones already used this game,
 * runs one and records it as used. Other entry points fetch encounters by title, id or tag, and
 * each run attaches a placeholder quest.
 */
using Archmage.Bard.Shared;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Archmage
{

    public class RandomEncounters
    {
        /// <summary>
        /// Rolled once per CheckForRandomEncounter call, before any table lookup.
        /// </summary>
        [Design]
        public static int encounterChance = 5;

        /// <summary>
        /// Index from encounter type and terrain to encounter ids, filled lazily while loading.
        /// </summary>
        public static Dictionary<EncounterType, Dictionary<TerrainType, List<int>>> table = new Dictionary<EncounterType, Dictionary<TerrainType, List<int>>>();

        public static Dictionary<int, EncounterCustom> encounters = new Dictionary<int, EncounterCustom>();

        /// <summary>
        /// With no running game this returns a new empty list each time, so ids added to it are not
        /// kept.
        /// </summary>
        public static List<int> UsedEncounters => Game.Instance?.usedEncounters ?? new List<int>();

        public static void Init()
        {
            PopulateTablesFromJSON();
        }

        public static void StartSpecificEncounterByTitle(string title)
        {
            // Takes the first encounter whose title equals the argument exactly, in dictionary
            // order.
            var encounter = encounters.Values.FirstOrDefault(x => x.titleText == title);
            if (encounter == null)
            {
                DLogger.Error(798, $"Tried to start encounter, but none found with title " + title + ".", ErrorSeverity.Development, ProcessTag.ModdingSupport);
                return;
            }
            if (encounter != null)
            {
                InitAndRunEncounter(encounter);
            }
        }

        public static EncounterCustom GetSpecificEncounterById(int id)
        {
            // A missing id logs an error and returns null, which callers must handle.
            if (!encounters.ContainsKey(id))
            {
                DLogger.Error(799, $"Tried to start encounter, but none found with id {id}.", ErrorSeverity.Development, ProcessTag.ModdingSupport);
                return null;
            }
            return encounters[id];
        }

        public static List<EncounterCustom> GetEncountersWithTag(string tag)
        {
            List<EncounterCustom> confounds = new List<EncounterCustom>();
            // Both sides are upper-cased, so the match ignores case: "pirate" finds an encounter
            // tagged "Pirate".
            tag = tag.ToUpper();
            foreach (var keyval in encounters)
            {
                EncounterCustom value = keyval.Value;
                var capitalizedTags = value.tags.Select(x => x.ToUpper()).ToList();
                if(capitalizedTags.Contains(tag))
                {
                    confounds.Add(value);
                }
            }
            return confounds;
        }

        public static bool CheckForRandomEncounter(EncounterType type, Location location)
        {
            // Unique encounters are never chosen at random.
            if (type == EncounterType.Unique)
            {
                return false;
            }
            bool encounterMade = false;
            if (encounterChance.Roll())
            {
                List<int> possibleEncounters = new List<int>();
                // Example: a forest location with a road yields Any, Forest and Road, and the ids
                // from all three lists for this type are pooled.
                List<TerrainType> terrains = DetermineTerrainCategory(location);
                foreach (TerrainType terrain in terrains)
                {
                    if (table.ContainsKey(type) && table[type].ContainsKey(terrain))
                    {
                        possibleEncounters.AddRange(table[type][terrain]);
                    }
                }
                // Except removes ids already used this game and also collapses duplicates; if
                // nothing remains, a successful roll still returns false.
                possibleEncounters = possibleEncounters.Except(UsedEncounters).ToList();
                if (possibleEncounters.Count == 0)
                {
                    return false;
                }
                int id = possibleEncounters.ChooseOne();
                // The id is recorded before the encounter runs, so it is excluded from later
                // checks.
                UsedEncounters.Add(id);
                // Every indexed id was added to encounters in the same load step, so this lookup
                // finds it.
                InitAndRunEncounter(encounters[id]);
                encounterMade = true;
            }
            return encounterMade;
        }

        private static void InitAndRunEncounter(EncounterCustom encounter)
        {
            // A fresh placeholder quest is attached on each run, replacing whatever quest the
            // shared encounter object held.
            Quest quest = new Quest();
            quest.title = "Dummy Quest";
            encounter.quest = quest;
            Game.Instance.RunEncounter(encounter);
        }

        static List<TerrainType> DetermineTerrainCategory(Location location)
        {
            // Any is always included so terrain-independent encounters can be picked everywhere;
            // the checks are independent, so one location can add several terrains, and both
            // volcano states map to Volcano.
            List<TerrainType> terrains = new List<TerrainType>() { TerrainType.Any };

            if (location.features.Contains(EnvironmentFeatures.OceanBeach))
            {
                terrains.Add(TerrainType.Beach);
            }
            if (location.features.Contains(EnvironmentFeatures.Chasm))
            {
                terrains.Add(TerrainType.Chasm);
            }
            if (location.baseEnvironment == BaseEnvironments.Bog)
            {
                terrains.Add(TerrainType.Bog);
            }
            if (location.baseEnvironment == BaseEnvironments.Desert)
            {
                terrains.Add(TerrainType.Desert);
            }
            if (location.features.Contains(EnvironmentFeatures.Forest))
            {
                terrains.Add(TerrainType.Forest);
            }
            if (location.baseEnvironment == BaseEnvironments.Grasslands)
            {
                terrains.Add(TerrainType.Grasslands);
            }
            if (location.features.Contains(EnvironmentFeatures.Hill))
            {
                terrains.Add(TerrainType.Hill);
            }
            if (location.features.Contains(EnvironmentFeatures.Lake))
            {
                terrains.Add(TerrainType.Lake);
            }
            if (location.baseEnvironment == BaseEnvironments.Lava)
            {
                terrains.Add(TerrainType.Lava);
            }
            if (location.features.Contains(EnvironmentFeatures.Mountain))
            {
                terrains.Add(TerrainType.Mountain);
            }
            if (location.features.Contains(EnvironmentFeatures.Ocean))
            {
                terrains.Add(TerrainType.Ocean);
            }
            if (location.baseEnvironment == BaseEnvironments.Plains)
            {
                terrains.Add(TerrainType.Plains);
            }
            if (location.baseEnvironment == BaseEnvironments.Tundra)
            {
                terrains.Add(TerrainType.Tundra);
            }
            if (location.HasRoad)
            {
                terrains.Add(TerrainType.Road);
            }
            if (location.HasRiver)
            {
                terrains.Add(TerrainType.River);
            }
            if (location.features.Contains(EnvironmentFeatures.VolcanoActive) || location.features.Contains(EnvironmentFeatures.VolcanoDormant))
            {
                terrains.Add(TerrainType.Volcano);
            }
            return terrains;
        }

        public static void TestRandomEncounter()
        {
            // Loads the data on demand when Init has not run, then gives up with a log if it is
            // still empty.
            if(encounters.None())
            {
                PopulateTablesFromJSON();
            }
            if(encounters.None())
            {
                Debug.Log("No Encounter Found To Test With");
                return;
            }
            // Picks any loaded encounter regardless of type, terrain or used state, and does not
            // mark it as used.
            int id = encounters.Keys.ChooseOne();
            EncounterCustom encounter = encounters[id];
            Quest quest = new Quest();
            quest.title = "Dummy Quest";
            encounter.quest = quest;
            Game.Instance.RunEncounter(encounter);
        }

        public static readonly string encountersFolder = "Data/Encounters";

        /// <summary>
        /// Each asset is wrapped in a deferred loader step labelled with its name, and one
        /// encounter is read from each asset.
        /// </summary>
        static void PopulateTablesFromJSON()
        {
            TextAsset[] encounterFiles = Resources.LoadAll<TextAsset>(encountersFolder);

            foreach (TextAsset encounterFile in encounterFiles)
            {
                // Copied into a per-iteration local so the label lambda reports this file's name.
                string filePath = encounterFile.name;
                LoaderHelper.Create(() => "loading in Encounter File " + filePath, () =>
                {
                    using (StringReader reader = new StringReader(encounterFile.text)) 
                    {
                        using (MultiJsonTextReader jsonTextReader = new MultiJsonTextReader(reader, Archmage.Bard.Shared.BardShared.GetSerializer()))
                        {
                            EncounterJSON parser = jsonTextReader.Deserialize<EncounterJSON>();
                            EncounterCustom encounter = EncounterCustom.ImportFromJSON(parser);
                            TerrainType terrain = parser.terrain;
                            EncounterType type = parser.type;
                            int id = parser.id;
                            // On a duplicate id the encounter already loaded is kept; the freshly
                            // imported one is discarded and the step ends after logging.
                            if (encounters.ContainsKey(id))
                            {
                                DLogger.Error(556, $"Encountered duplicate encounter id {id} with {filePath}.", ErrorSeverity.Development, ProcessTag.ModdingSupport);
                                return;
                            }
                            else
                            {
                                // The inner map and list are created on first use for each type
                                // and terrain.
                                if (!table.ContainsKey(type))
                                {
                                    table.Add(type, new Dictionary<TerrainType, List<int>>());
                                }
                                if (!table[type].ContainsKey(terrain))
                                {
                                    table[type].Add(terrain, new List<int>());
                                }
                                table[type][terrain].Add(id);
                                encounters.Add(id, encounter);
                            }
                        }
                    }
                });
            }
        }
    }
}
