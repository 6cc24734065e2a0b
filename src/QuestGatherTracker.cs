/*
 * Tracks a gather quest's progress as the player's live inventory count of one resource class, and
 * maps each ResourceType value to that class. Only the enum is saved: CreateDataRow writes
 * resourceType plus the base tracker fields, and DataRow.Extract rebuilds type through
 * GetTypeFromEnum. A value with no switch arm therefore loads with a null type. A console command
 * lets a user pick a resource and logs the towns that have a producing location within radius 10.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;
using System.Linq;
using Archmage.Bard.Shared;
using Defiance;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class QuestGatherTracker : QuestTracker
    {
        /// <summary>
        /// Only this field goes into the save row; on load, type is recomputed from it.
        /// </summary>
        public ResourceType resourceType;
        public Type type;

        /// <summary>
        /// Progress is not stored. Each read asks the inventory for the current quantity of type,
        /// so the value changes whenever the inventory does.
        /// </summary>
        public override int current => Game.Instance.player.inventory.GetQuantity(type);

        public bool AreRequiredResourcesNearby()
        {
            // True when at least one location within radius 10 of the player's current location
            // can produce type. Any stops at the first match.
            return Game.Instance.player.currentLocation.GetNearbyLocationsThatCanProduceResource(type, 10).Any();
        }

        /// <summary>
        /// Yields a single choice action that lists resource names. The code after the yield runs
        /// when the command resumes and reads whatever the choice callback stored.
        /// </summary>
        public static IEnumerator<ICommandAction> PrintListOfTownsWhereQuestIsValid()
        {
            var popupItems = new List<ResourceType>()
            {
                ResourceType.BlackSand,
                ResourceType.Jade,
                ResourceType.Marble,
                ResourceType.Metal,
                ResourceType.Stone,
                ResourceType.Garlic,
                ResourceType.Ginger,
                ResourceType.Lemongrass,
                ResourceType.Cocoa,
                ResourceType.YellowAgave,
                ResourceType.PurpleAgave,
                ResourceType.Honey,
                ResourceType.Rose,
                ResourceType.FireSeed,
                ResourceType.SnowMoss,
                ResourceType.Wood,
                ResourceType.Herbs,
                ResourceType.Copper,
                ResourceType.Silver,
                ResourceType.Elk,
                ResourceType.Livestock,
                ResourceType.Nut,
                ResourceType.Dye
            };

            // Keys are enum names, so "Cocoa" maps to CocoaBean. Every entry in the list has a
            // switch arm, so no value here is null, and Add would throw if the list held a
            // duplicate.
            var resourceTypes = new Dictionary<string, Type>();
            foreach (var resource in popupItems)
            {
                resourceTypes.Add(resource.ToString(), GetTypeFromEnum(resource));
            }

            // Stays null unless the choice callback runs, which sends control to the final else
            // branch.
            Type pickedResource = null;
            yield return new MultilineChoice<string>(resourceTypes.Keys.ToList(), x =>
            {
                pickedResource = resourceTypes[x];
            });

            if (pickedResource != null)
            {
                // Checks each town's parent location with the same radius 10 that
                // AreRequiredResourcesNearby uses, and keeps only the town names.
                var towns = Game.Instance.world.towns.Where(t => t.ParentLocation.GetNearbyLocationsThatCanProduceResource(pickedResource, 10).Any()).Select(t=> t.name).ToList();
                if (towns.Any())
                {
                    UnityEngine.Debug.Log(towns.ToStringList(", "));
                }
                else
                {
                    UnityEngine.Debug.Log($"No towns could be found with {pickedResource} within 10 hexes.");
                }
            }
            else
            {
                UnityEngine.Debug.Log($"No resource could be found for.");
            }
            
        }

        /// <summary>
        /// Some class names differ from the enum names, such as Nut to FoodNut and Lemongrass to
        /// LemonGrass. Unmapped values fall to the discard arm, log error 610 and return null
        /// instead of throwing.
        /// </summary>
        public static Type GetTypeFromEnum(ResourceType resourceType)
        {
            Type foundType = resourceType switch
            {
                ResourceType.BlackSand => typeof(BlackSand),
                ResourceType.Jade => typeof(Jade),
                ResourceType.Marble => typeof(Marble),
                ResourceType.Metal => typeof(Metal),
                ResourceType.Stone => typeof(Stone),
                ResourceType.Garlic => typeof(Garlic),
                ResourceType.Ginger => typeof(Ginger),
                ResourceType.Lemongrass => typeof(LemonGrass),
                ResourceType.Cocoa => typeof(CocoaBean),
                ResourceType.YellowAgave => typeof(YellowAgave),
                ResourceType.PurpleAgave => typeof(PurpleAgave),
                ResourceType.Honey => typeof(Honey),
                ResourceType.Rose => typeof(Rose),
                ResourceType.FireSeed => typeof(FireSeed),
                ResourceType.SnowMoss => typeof(SnowMoss),
                ResourceType.Wood => typeof(Wood),
                ResourceType.Herbs => typeof(Herbs),
                ResourceType.Copper => typeof(Copper),
                ResourceType.Silver => typeof(Silver),
                ResourceType.Elk => typeof(Elk),
                ResourceType.Livestock => typeof(Livestock),
                ResourceType.Nut => typeof(FoodNut),
                ResourceType.Dye => typeof(Dye),
                _ => null
            };

            if (foundType == null)
            {
                DLogger.Error(610, $"No type defined for {resourceType}. Unable to create QuestTracker.", ProcessTag.QuestSystem);
                return null;
            }

            return foundType;
        }

        public override ulong CreateDataRow()
        {
            // If this tracker was already written in the current save pass, its existing id is
            // returned, so shared references produce a single row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            // This is registered before SetBaseQuestTrackerRow runs, so any re-entry for this
            // tracker during that call gets this id instead of a second row.
            GameSaveSystem.visitedObjects.Add(this, row.id);
            row.resourceType = resourceType;
            row.SetBaseQuestTrackerRow(this);

            return row.id;
        }

        public class DataRow : QuestTracker.QuestTrackerDataRow
        {
            public ResourceType resourceType;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Derives type from the saved enum, then copies the base tracker fields onto the new
            /// tracker.
            /// </summary>
            public override ISaveable Extract()
            {
                var tracker = new QuestGatherTracker()
                {
                    resourceType = resourceType,
                    type = GetTypeFromEnum(resourceType)
                };
                SetBaseQuestTracker(tracker);
                return tracker;
            }
        }
    }
}
