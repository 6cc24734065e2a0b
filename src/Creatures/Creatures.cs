/*
 * Keeps every live creature in one static Creatures instance and the race and prefix templates in
 * static dictionaries keyed by id. CreateNewCreature builds a creature from a race template, a
 * descriptor and a chain of prefixes, then names it, initializes it and registers it through
 * AddCreature. Only creaturesByOrder is saved, so Load rebuilds the id index and highest id from
 * that list and re-links each creature's templates by stored id, which needs the templates
 * registered first. PostLoadingHookup runs after Load to attach buff managers and inventories by
 * id, and regenerates them when a lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.BuffSystem;
using Defiance;
using JetBrains.Annotations;
using QFSW.QC;
using UnityEngine;

namespace Archmage.Creatures
{
    // Template classes, their singletons, and serialization wrappers
    
    [Serializable]
    [CommandPrefix("Creatures.")]
    public class Creatures
    {
        #region Serialized

        /// <summary>
        /// Creatures in the order they were added. This is the only serialized field, so it is the
        /// whole saved state and the source Load rebuilds everything else from.
        /// </summary>
        [SerializeField] private List<Creature> creaturesByOrder = new List<Creature>();

        #endregion
        
        #region Unserialized

        /// <summary>
        /// Lookup by creatureId. It is not saved; AddCreature fills it and Load rebuilds it. It
        /// must change together with creaturesByOrder, as AddCreature and RemoveCreature do.
        /// </summary>
        [NonSerialized] private Dictionary<int, Creature> creaturesById = new Dictionary<int, Creature>();
        /// <summary>
        /// Largest id handed out or seen. Starting at -1 makes the first created creature id 0, and
        /// RemoveCreature never lowers it, so a removed id is not handed out again.
        /// </summary>
        [NonSerialized] private int highestCreatureId = -1;
        
        #endregion

        #region Static Instances

        // High level static constructs
        [NonSerialized] private static Creatures instance = new Creatures();

        #endregion

        #region Static Templates
        
        // Templates
        [NonSerialized] private static Dictionary<string, CreatureTemplate> creatureTemplatesById = new Dictionary<string, CreatureTemplate>();
        /// <summary>
        /// Prefix templates keyed by Id. Adding a template with an existing Id replaces the old
        /// entry.
        /// </summary>
        [NonSerialized] private static Dictionary<string, CreaturePrefixTemplate> creaturePrefixTemplatesById = new Dictionary<string, CreaturePrefixTemplate>();

        #endregion
        
        #region Instances

        /// <summary>
        /// Throws instead of returning null when the id is unknown, so callers must pass only
        /// registered ids.
        /// </summary>
        public static Creature GetCreatureById(int targetId)
        {
            if(instance.creaturesById.TryGetValue(targetId, out var creature))
                return creature;
            throw new Exception("Could not find creature id:" + targetId);
        }

        /// <summary>
        /// The level is used only to pick the first prefix; further prefixes use the levels their
        /// parent prefixes ask for. When creatureTemplateId is null, a race is picked from all
        /// registered templates via ChooseOne. An unregistered id throws KeyNotFoundException from
        /// the dictionary indexer.
        /// </summary>
        public static Creature CreateNewCreature(int level, string creatureTemplateId = null)
        {
            // The id is reserved before anything can fail, so an exception later in this method
            // still uses up that id.
            instance.highestCreatureId++;
            var newCreature = new Creature();
            newCreature.creatureId = instance.highestCreatureId;

            // Working pool of prefix ids not yet on this creature. Each chosen prefix is removed
            // from it, so the same prefix is not added twice.
            var allCreaturePrefixIds = creaturePrefixTemplatesById.Keys.ToList();

            if (creatureTemplateId == null)
            {
                creatureTemplateId = creatureTemplatesById.Keys.ChooseOne();
            }

            var creatureTemplate = creatureTemplatesById[creatureTemplateId];
            newCreature.raceTemplate = creatureTemplate;

            var descriptor = creatureTemplate.Descriptors.ChooseOne();
            // The first prefix comes from all prefixes at this level. When this yields null, the
            // creature gets no prefixes and its name is just descriptor and race.
            var prefix = GetRandomPrefixAtLevel(level);
            
            if (prefix != null)
            {
                string prefixName = prefix.Name;

                newCreature.prefixTemplates = new List<CreaturePrefixTemplate>();
                newCreature.prefixTemplates.Add(prefix);
                
                allCreaturePrefixIds.Remove(prefix.Id);
                
                // Index-based loop over a list that grows inside it, so prefixes added here are
                // visited too and their AddOtherPrefixes are expanded in turn.
                for (var index = 0; index < newCreature.prefixTemplates.Count; index++)
                {
                    var currentPrefix = newCreature.prefixTemplates[index];
                    if (currentPrefix.AddOtherPrefixes != null)
                    {
                        foreach (var addPrefixTemplate in currentPrefix.AddOtherPrefixes)
                        {
                            var newPrefix = GetRandomPrefixAtLevel(addPrefixTemplate.Level, allCreaturePrefixIds);
                            if (newPrefix == null)
                            {
                                // A missing prefix at the requested level is logged as error 880
                                // and skipped; the creature is still created with the prefixes
                                // found so far.
                                DLogger.Error(880,
                                    $"No prefix available at level {addPrefixTemplate.Level} for this creature. Prefixes currently on creature: {newCreature.prefixTemplates.ToStringList(", ")}");
                                continue;
                            }
                
                            allCreaturePrefixIds.Remove(newPrefix.Id);

                            // Only prefixes added directly by the first prefix, and only those
                            // flagged DisplayName, join the visible name. A prefix added by the
                            // second prefix (index 1) is attached but never shown.
                            if (index == 0 && addPrefixTemplate.DisplayName)
                            {
                                prefixName += $" {newPrefix.Name}";
                            }

                            newCreature.prefixTemplates.Add(newPrefix);
                        }
                    }
                }

                // Shown extra prefixes follow the first one space apart, e.g. "Old Swift Grey Wolf".
                newCreature.name = prefixName + " " + descriptor + " " + creatureTemplate.Name;
            }
            else
            {
                newCreature.name = descriptor + " " + creatureTemplate.Name;
            }
            
            // Initialize runs after the name and templates are set and before registration, so the
            // creature is registered only if Initialize returns normally.
            newCreature.Initialize();

            AddCreature(newCreature);
            
            return newCreature;
        }

        /// <summary>
        /// Considers every prefix at the level with no exclusion list; it is used only for the
        /// first prefix.
        /// </summary>
        private static CreaturePrefixTemplate GetRandomPrefixAtLevel(int level)
        {
            var relevantPrefixes = creaturePrefixTemplatesById.Values.Where(x => x.Level == level);
            
            if(relevantPrefixes == null)
                return null;
            
            return relevantPrefixes.ChooseOne();
        }

        /// <summary>
        /// Restricts candidates to the level and to allowedIds. The list is materialized so that an
        /// empty result returns null instead of reaching ChooseOne.
        /// </summary>
        private static CreaturePrefixTemplate GetRandomPrefixAtLevel(int level, List<string> allowedIds)
        {
            var relevantPrefixes = creaturePrefixTemplatesById.Values
                .Where(x => x.Level == level && allowedIds.Contains(x.Id)).ToList();

            if (relevantPrefixes.Count == 0)
                return null;

            return relevantPrefixes.ChooseOne();
        }

        /// <summary>
        /// Registers a creature under its existing id and raises highestCreatureId when needed, so
        /// later CreateNewCreature ids stay above creatures added with explicit ids. A duplicate id
        /// makes Dictionary.Add throw.
        /// </summary>
        public static void AddCreature(Creature creature)
        {
            instance.creaturesByOrder.Add(creature);
            instance.creaturesById.Add(creature.creatureId, creature);
            if (creature.creatureId > instance.highestCreatureId)
            {
                instance.highestCreatureId = creature.creatureId;
            }
        }

        /// <summary>
        /// Removes the creature from both collections and leaves highestCreatureId as it is.
        /// </summary>
        public static void RemoveCreature(Creature creature)
        {
            instance.creaturesByOrder.Remove(creature);
            instance.creaturesById.Remove(creature.creatureId);
        }
        
        #endregion

        #region Templates
        
        /// <summary>
        /// Indexer lookup: an unknown id throws KeyNotFoundException, so Load and
        /// RefreshAllTemplates need every referenced template registered.
        /// </summary>
        public static CreatureTemplate GetCreatureTemplate(string templateId)
        {
            return creatureTemplatesById[templateId];
        }

        public static CreaturePrefixTemplate GetCreaturePrefixTemplate(string templateId)
        {
            return creaturePrefixTemplatesById[templateId];
        }

        public static void AddCreatureTemplate(CreatureTemplate creatureTemplate)
        {
            creatureTemplatesById[creatureTemplate.Id] = creatureTemplate;
        }
        
        public static void AddCreaturePrefixTemplate(CreaturePrefixTemplate creaturePrefixTemplate)
        {
            creaturePrefixTemplatesById[creaturePrefixTemplate.Id] = creaturePrefixTemplate;
        }

        #endregion
        
        #region Static Util
        
        /// <summary>
        /// Re-fetches each creature's race and prefix templates by id, so creatures point at the
        /// objects currently in the dictionaries, for example after templates were re-added under
        /// the same ids. Prefix order is kept.
        /// </summary>
        public static void RefreshAllTemplates()
        {
            List<string> currentIds = new List<string>();

            foreach (var creature in instance.creaturesByOrder)
            {
                var templateId = creature.raceTemplate.Id;
                creature.raceTemplate = GetCreatureTemplate(templateId);

                if (!creature.prefixTemplates.IsEmpty())
                {
                    // Ids are copied out first because the prefix list is cleared before it is
                    // refilled. currentIds is reused for each creature and cleared each time.
                    currentIds.Clear();
                    foreach (var prefixTemplate in creature.prefixTemplates)
                    {
                        currentIds.Add(prefixTemplate.Id);
                    }
                
                    creature.prefixTemplates.Clear();
                    foreach (var currentId in currentIds)
                    {
                        creature.prefixTemplates.Add(GetCreaturePrefixTemplate(currentId));   
                    }
                }
            }
        }
        
        /// <summary>
        /// Clears only the static template dictionaries. Live creatures keep their template
        /// references, and CreateNewCreature fails until templates are added again.
        /// </summary>
        public static void DisposeTemplates()
        {
            creatureTemplatesById.Clear();
            creaturePrefixTemplatesById.Clear();
        }
        
        /// <summary>
        /// Clears the old collections and then swaps in a fresh instance, so the next created
        /// creature gets id 0.
        /// </summary>
        public static void DisposeInstances()
        {
            instance.creaturesByOrder.Clear();
            instance.creaturesById.Clear();
            instance.highestCreatureId = -1;
            
            instance = new Creatures();
        }
        
        /// <summary>
        /// Replaces the whole instance from JSON. It then rebuilds the unsaved id index and highest
        /// id, and resolves raceTemplateId and prefixTemplateIds into template objects in saved
        /// order.
        /// </summary>
        public static void Load(string json)
        {
            instance = JsonUtility.FromJson<Creatures>(json);
            foreach (var creature in instance.creaturesByOrder)
            {
                instance.creaturesById.Add(creature.creatureId, creature);
                if (creature.creatureId > instance.highestCreatureId)
                {
                    instance.highestCreatureId = creature.creatureId;
                }
                
                creature.raceTemplate = GetCreatureTemplate(creature.raceTemplateId);
                // Every creature gets a fresh prefix list, so creatures saved with no prefix ids
                // end up with an empty list.
                creature.prefixTemplates = new List<CreaturePrefixTemplate>();
                if (!creature.prefixTemplateIds.IsEmpty())
                {
                    for (var index = 0; index < creature.prefixTemplateIds.Count; index++)
                    {
                        var prefixId = creature.prefixTemplateIds[index];
                        var prefix = GetCreaturePrefixTemplate(prefixId);
                        creature.prefixTemplates.Add(prefix);
                    }
                }
            }
        }

        /// <summary>
        /// Call after Load. An id of -1 means there is nothing to attach. Buff and inventory
        /// lookups each have their own try, so a failed buff lookup does not stop the inventory
        /// lookup.
        /// </summary>
        public static void PostLoadingHookup()
        {
            foreach (var creature in instance.creaturesByOrder)
            {
                try
                {
                    if (creature.constantBuffManagerId != -1)
                    {
                        creature.constantBuffManager = BuffManagers.GetBuffManagerById(creature.constantBuffManagerId);
                    }
                    if (creature.mountedBuffManagerId != -1)
                    {
                        creature.mountedBuffManager = BuffManagers.GetBuffManagerById(creature.mountedBuffManagerId);
                    }                    
                }
                catch (Exception e)
                {
                    FallbackGenerateBuffs(creature, e);
                }

                try
                {
                    if (creature.inventoryId != -1)
                    {
                        creature.inventory = Inventories.GetInventoryById(creature.inventoryId);
                    }
                }
                catch (Exception e)
                {
                    FallbackGenerateInventory(creature, e);
                }
            }
        }
        
        // FallbackForLegacySaves
        [ForBackwardsCompatabilityWith(0, 2, 11, "October 3, 2023")]
        public static void FallbackGenerateBuffs(Creature creature, Exception e)
        {
            // Builds new buffs for a creature whose saved buff manager ids could not be resolved,
            // then logs error 937 with the exception text as a major legacy-save error.
            creature.GenerateBuffs();
            DLogger.Error(937, e.ToString(), ErrorSeverity.Major, ProcessTag.LegacySave);
        }

        // FallbackForLegacySaves
        [ForBackwardsCompatabilityWith(0, 2, 11, "October 3, 2023")]
        public static void FallbackGenerateInventory(Creature creature, Exception e)
        {
            // Inventory counterpart: builds a new inventory and logs error 938.
            creature.GenerateInventory();
            DLogger.Error(938, e.ToString(), ErrorSeverity.Major, ProcessTag.LegacySave);
        }

        /// <summary>
        /// Writes only the serialized creaturesByOrder list; the id index and highest id are
        /// recomputed on Load.
        /// </summary>
        public static string Save(bool prettyPrint = true)
        {
            return JsonUtility.ToJson(instance, prettyPrint);
        }

        #endregion
    }

    /// <summary>
    /// Race data for creatures. Descriptors supplies the descriptor picked for each new creature's
    /// name, and Id is the key used in creatureTemplatesById.
    /// </summary>
    [Serializable]
    public class CreatureTemplate
    {
        #region Serialized

        public bool Enabled;
        public string Id;
        public string Name;
        public string Icon;
        public bool IsMountable;
        public bool IsCombatCompanion;
        public string[] Descriptors;
        public string[] BuffTemplates;
        public string[] BuffTemplatesOnMount;
        public FlexibleValue AnimalTrainingSkillRequired;
        public FlexibleValue BaseGoldValue;
        public FlexibleValue PurchaseAge;
        public FlexibleValue LifeExpectancy;
        public string PettingSound;

        #endregion
    }
}
