/*
 * Strips combat data out of a save held as JSON objects keyed by ulong id, and rewrites what
 * depends on it. Convert first stamps each object with its own id, then deletes battle rows and
 * monster characters along with every list, table and side file that points to them. It then
 * refunds spells, cashes out equipment, tags item templates, adjusts patrols, lairs, races and the
 * player, and finally sweeps objects whose type no longer parses before handing the dictionary to
 * the base converter. Every step edits the one shared objectData dictionary in place and finds its
 * targets by the serialized "$type" string. Two steps also rewrite files under folderPath: the
 * stats managers file and the dungeon file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;

using Defiance;


namespace Archmage
{
    /// <summary>
    /// Holds no state of its own beyond what the base class declares. Every helper below takes the
    /// shared objectData dictionary as a parameter and edits it in place.
    /// </summary>
    public class SaveFileConverter_CombatRewrite : SaveFileVersionConverter
    {
        public SaveFileConverter_CombatRewrite() : base()
        {
            // Sets the inherited nextConverter to null, so this converter names no converter to
            // run after it.
            nextConverter = null;
        }

        /// <summary>
        /// Order matters. Ids must be stamped before anything reads "$id". Whole objects are
        /// deleted before the migrations walk what remains. The unsupported-type sweep comes last
        /// so it sees every $type rewrite made above, such as the race rename.
        /// </summary>
        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            AddHelperIds(objectData);

            RemoveBattleObjects(objectData);
            // Takes folderPath because part of its cleanup edits the stats managers file on disk
            // rather than objectData.
            RemoveBattleObjectCharacters(objectData, folderPath);

            MigrateSpells(objectData);
            // MigrateEquipment deletes equipment rows before MigrateItems tags templates, so the
            // deleted rows never receive a newTemplateId.
            MigrateEquipment(objectData);
            MigrateItems(objectData);
            MigratePatrols(objectData);
            MigrateLairs(objectData);
            MigrateRaces(objectData);
            // Takes folderPath because it may rewrite the dungeon file on disk; the player row
            // itself only loses a field.
            MigratePlayer(objectData, folderPath);

            RemoveUnsupportedTypes(objectData);

            // Hands the edited dictionary to the base implementation and returns whatever that
            // produces.
            return base.Convert(objectData, folderPath);
        }
        /// <summary>
        /// Writes each dictionary key into its own object as "$id", so later steps can read an
        /// object's id from the object alone. Only the object's contents change, not the
        /// dictionary, so writing during the foreach is allowed.
        /// </summary>
        private void AddHelperIds(Dictionary<ulong, JObject> objectData)
        {
            foreach (var entry in objectData)
            {
                entry.Value["$id"] = entry.Key;
            }
        }
        /// <summary>
        /// Finds every object whose $type GetCSharpType cannot resolve, logs it, and then deletes
        /// all instances of each such type. Types are gathered in a first pass and removed in a
        /// second, because removing entries from a Dictionary while a foreach walks it throws
        /// InvalidOperationException.
        /// </summary>
        private void RemoveUnsupportedTypes(Dictionary<ulong, JObject> objectData)
        {
            var uniqueTypesToRemove = new List<string>();
            foreach (var entry in objectData)
            {
                
                if (GetCSharpType(entry.Value) == null)
                {
                    DLogger.Error($"No active type could be parsed from JObject: {entry.Value}. Removing from the game, as this is likely a dead instance. But should remove in code before this is hit instead.");

                    // AddIfDistinct keeps one entry per type string, so ten dead rows of one type
                    // lead to a single RemoveInstancesOfType call.
                    uniqueTypesToRemove.AddIfDistinct((string)entry.Value["$type"]);
                }
            }

            foreach (var typeToRemove in uniqueTypesToRemove)
            {
                RemoveInstancesOfType(objectData, typeToRemove);
            }
        }
        /// <summary>
        /// Deletes, by exact serialized type string, every row of the battle-only classes: props,
        /// ground effects and terrain first, then enemy character rows, then the player's battle
        /// object. Nothing that refers to these rows is cleaned here.
        /// </summary>
        private void RemoveBattleObjects(Dictionary<ulong, JObject> objectData)
        {
            RemoveInstancesOfType(objectData, "Archmage.EnemyDoor+DataRow, Archmage.Core");

            RemoveInstancesOfType(objectData, "Archmage.BattleObject+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BattleObjectEffect+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BattleObjectElement+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BattleObjectWithCharacter+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BarrelCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BushCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.ChairCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.ChestCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.ColumnCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.CombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.CombatPropStinkCloud+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.IceBlock+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MeatBattleObject+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.RockCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.RollingStoneCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.StalagmiteCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.StoneRubble+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.TableCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.TreeCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.WallCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.WebCombatProp+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.WoodRubble+DataRow, Archmage.Core");

            RemoveInstancesOfType(objectData, "Archmage.CompanionBattleObject+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Corpse+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.CorpseSkeleton+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Ash+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.PropDecorative+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.AcidPool+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Cloud+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.FlamingSpot+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.FrozenPuddle+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.LavaSpot+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MudCake+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MudPuddle+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.OilSlick+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Puddle+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Smoke+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.PropVFX+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.DirtTerrain+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.SandTerrain+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.SnowTerrain+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.CombatTerrain+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.WoodTerrain+DataRow, Archmage.Core");




            // Enemy combatant rows. Each string must equal the stored $type exactly, or that row
            // is not removed by this call.
            RemoveInstancesOfType(objectData, "Archmage.BanditHighwayman+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BanditMercenary+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BanditOutlaw+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BanditRogue+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BanditThief+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GoblinCutter+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GoblinMoonHowler+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GoblinScavenger+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GoblinSoldier+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GoblinVexer+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GoblinWorgRider+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Citizen+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Guard+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MageArcane+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MageEarth+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MageFire+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MageIce+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.MageStorm+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BloodHawk+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.EnemySkeleton+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.EternalGuard+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.EternalHuntsman+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.EternalSquire+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.HonoredDead+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Revenant+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.BloodStalker+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.DreadSpinner+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.GhostCreeper+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.VenomSpitter+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.AlphaWolf+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.RipJawWorg+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.TimberWolf+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.WolfYoung+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.CarrionCralwer+DataRow, Archmage.Core");
            RemoveInstancesOfType(objectData, "Archmage.Enemy+DataRow, Archmage.Core");

            RemoveInstancesOfType(objectData, "Archmage.PlayerBattleObject+DataRow, Archmage.Core");
        }
        /// <summary>
        /// Deletes every Character flagged isMonsterCharacter together with its traveler, brain and
        /// whole inventory tree. It then scrubs the removed ids from the stats managers file, buff
        /// managers, facts, buildings, households, brains, the player and the game. Ids are
        /// gathered into the lists below while deleting and used by the later passes, so those
        /// passes must run after the character loop.
        /// </summary>
        private void RemoveBattleObjectCharacters(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            JObject currentGameData = GetInstanceOfType(objectData, "Archmage.Game+DataRow, Archmage.Core");
            JObject currentPlayerData = GetInstanceOfType(objectData, "Archmage.Player+PlayerDataRow, Archmage.Core");

            // Stats-manager ids of removed monsters. These are ints matched against the "id" field
            // of entries in the stats managers file, not objectData keys.
            List<int> slotIdsToRemove = new List<int>();
            List<ulong> characterIdsToRemove = new List<ulong>();
            // Object ids of deleted buff managers, both those owned by monster items and those
            // matched through stats managers. They are stripped from the game's buffManagers list
            // further down.
            List<ulong> buffManagersToRemove = new List<ulong>();
            // The removed character JObjects themselves. They are kept so
            // RemoveCharactersFromFacts can still read their instanceID after they leave
            // objectData.
            List<JObject> charactersToRemove = new List<JObject>();
            // Ids of the BuffRacial, Burning and Blinded rows deleted just below. Every buff
            // manager later drops them from its buffIDs, so no list keeps pointing at a deleted
            // buff.
            List<ulong> buffsToRemovefromChars = new List<ulong>();
            List<string> otherChildBuffTypesToRemove = new List<string>();
            otherChildBuffTypesToRemove.Add("Archmage.BuffRacial+DataRow, Archmage.Core");
            otherChildBuffTypesToRemove.Add("Archmage.Burning+DataRow, Archmage.Core");
            otherChildBuffTypesToRemove.Add("Archmage.Blinded+DataRow, Archmage.Core");
            foreach (string typeName in otherChildBuffTypesToRemove)
            {
                // The ulong ids returned by RemoveInstancesOfType are collected so the buff
                // managers can be scrubbed of them later.
                buffsToRemovefromChars.AddRange(RemoveInstancesOfType(objectData, typeName));
            }

            foreach (JObject character in GetInstancesOfType(objectData, "Archmage.Character+DataRow, Archmage.Core"))
            {
                // A missing flag counts as false, so characters without the field are kept.
                bool isMonsterCharacter = GetValueOrDefaultFrom(character, "isMonsterCharacter", false);

                if (isMonsterCharacter)
                {
                    // Reads the "$id" stamped by AddHelperIds, which is why that step runs first
                    // in Convert.
                    ulong characterID = GetValueFrom<ulong>(character, "$id");
                    ulong travelerID = GetValueOrDefaultFrom(character, "traveler", (ulong)0);

                    // An id of 0 means the field was absent, and nothing is removed for it; the
                    // same holds for brain and inventory below.
                    if (travelerID != 0)
                    {
                        objectData.Remove(travelerID);
                    }

                    ulong brainID = GetValueOrDefaultFrom(character, "brain", (ulong)0);

                    if (brainID != 0)
                    {
                        objectData.Remove(brainID);
                    }

                    ulong inventoryID = GetValueOrDefaultFrom(character, "inventory", (ulong)0);

                    if (inventoryID != 0)
                    {
                        // Walks inventory, then slots, then stacks, then items, deleting each
                        // level, including each item's buff manager, before deleting the inventory
                        // row itself. The lookups expect every referenced row to still be present.
                        JObject characterInventory = GetInstanceById(objectData, inventoryID);

                        List<ulong> itemSlotsIDs = GetValueOrDefaultFrom(characterInventory, "inventorySlotIDs", new List<ulong>());

                        foreach (ulong itemSlotID in itemSlotsIDs)
                        {
                            JObject itemSlot = GetInstanceById(objectData, itemSlotID);
                            ulong itemStackID = GetValueFrom<ulong>(itemSlot, "itemStackID");
                            JObject itemStack = GetInstanceById(objectData, itemStackID);

                            List<ulong> itemIDs = GetValueOrDefaultFrom(itemStack, "itemsIDs", new List<ulong>());

                            foreach (ulong itemID in itemIDs)
                            {
                                JObject item = GetInstanceById(objectData, itemID);
                                // An item's buff manager is both deleted and recorded, so the
                                // game's buffManagers list can be cleaned of it later.
                                ulong buffManagerID = GetValueFrom<ulong>(item, "buffManagerID");
                                objectData.Remove(buffManagerID);
                                buffManagersToRemove.Add(buffManagerID);

                                objectData.Remove(itemID);
                            }
                            
                            objectData.Remove(itemStackID);
                            objectData.Remove(itemSlotID);
                        }

                        objectData.Remove(inventoryID);
                    }

                    // This is the numeric id inside the stats managers file, not an objectData
                    // key, which is why it is kept in its own int list.
                    int statsManagerId = GetValueOrDefaultFrom(character, "statsManagerId", 0);
                    slotIdsToRemove.Add(statsManagerId);

                    characterIdsToRemove.Add(characterID);

                    charactersToRemove.Add(character);

                    objectData.Remove(characterID);
                }

                // Runs for every character. Kept characters lose the flag; for a monster it
                // touches only the detached JObject already held in charactersToRemove.
                character.Remove("isMonsterCharacter");
            }

            // Collects the buffManagerId of each stats manager deleted from the file. These are
            // compared with the buffManagerId field of buff manager rows below; they are not
            // objectData keys.
            List<int> statsManagersToRemove = new List<int>();

            //removes files referencing instances
            string statsManagersFilePath = folderPath + GameSaveSystem.StatsManagersFile;

            {
                JObject statsManagersFile = GetFileAsJObject(statsManagersFilePath);

                List<JObject> statsManagers = GetValueFrom<List<JObject>>(statsManagersFile, "statsManagersByOrder");

                // Walks from the end so RemoveAt does not shift entries still to be visited. For
                // example, removing index 3 of 5 leaves indices 0 to 2 in place for the next
                // steps.
                int index = statsManagers.Count - 1;
                while (index >= 0)
                {
                    JObject statsManager = statsManagers[index];
                    int indexId = GetValueFrom<int>(statsManager, "id");

                    if (slotIdsToRemove.Contains(indexId))
                    {
                        statsManagers.RemoveAt(index);

                        // Read from the entry just removed from the list; the local JObject is
                        // still valid after RemoveAt.
                        int buffManagerId = GetValueFrom<int>(statsManager, "buffManagerId");
                        statsManagersToRemove.Add(buffManagerId);
                    }

                    index--;
                }

                // Writes the trimmed list back as a new JArray and overwrites the stats managers
                // file on disk. This change does not pass through objectData.
                statsManagersFile["statsManagersByOrder"] = new JArray(statsManagers);
                SaveJObjectOverFile(statsManagersFilePath, statsManagersFile);

                List<ulong> totalBuffsToRemove = new List<ulong>();
                
                // Every buff manager whose buffManagerId is not -1 is scrubbed of the removed buff
                // rows. If its buffManagerId belonged to a deleted stats manager, the buff manager
                // row itself is deleted and recorded. Managers with -1 are left untouched.
                foreach (JObject buffManager in GetInstancesOfType(objectData, "Archmage.BuffManager+DataRow, Archmage.Core"))
                {
                    ulong thisObjectId = GetIdOf(buffManager);
                    // A missing buffManagerId reads as 0, which is not -1, so such managers are
                    // still scrubbed.
                    int buffManagerId = GetValueOrDefaultFrom(buffManager, "buffManagerId", 0);

                    if (buffManagerId != -1)
                    {
                        RemoveValuesFromList(buffManager, "buffIDs", totalBuffsToRemove);
                        RemoveValuesFromList(buffManager, "buffIDs", buffsToRemovefromChars);

                        if (statsManagersToRemove.Contains(buffManagerId))
                        {
                            objectData.Remove(thisObjectId);
                            buffManagersToRemove.Add(thisObjectId);
                        }
                    }
                }

                // Drops every recorded buff manager object id from the game's buffManagers list,
                // covering both item-owned managers and those matched through the stats managers
                // file.
                RemoveValuesFromList(currentGameData, "buffManagers", buffManagersToRemove);

                // Passes the removed character JObjects rather than ids, because the facts tables
                // are matched by each character's instanceID field, not by its objectData key.
                RemoveCharactersFromFacts(objectData, charactersToRemove);

                // Every town, location and building row type that may list characters by id in
                // peopleHere or npcsIDs. A row type missing from this list keeps its stale ids.
                List<string> charIDListHoldersTypeNames = new List<string>
                {
                    "Archmage.Town+TownDataRow, Archmage.Core", "Archmage.Location+DataRow, Archmage.Core", "Archmage.Alchemist+BuildingDataRow, Archmage.Core",
                    "Archmage.Armorer+BuildingDataRow, Archmage.Core", "Archmage.ArtistWorkshop+BuildingDataRow, Archmage.Core", "Archmage.Blacksmith+BuildingDataRow, Archmage.Core",
                    "Archmage.Brewer+BuildingDataRow, Archmage.Core", "Archmage.Building+AbstractBuildingDataRow, Archmage.Core", "Archmage.Campsite+BuildingDataRow, Archmage.Core",
                    "Archmage.Carpenter+BuildingDataRow, Archmage.Core", "Archmage.Conclave+BuildingDataRow, Archmage.Core", "Archmage.Distiller+BuildingDataRow, Archmage.Core",
                    "Archmage.Docks+BuildingDataRow, Archmage.Core", "Archmage.FinancialHouse+BuildingDataRow, Archmage.Core", "Archmage.GlassMakersWorkshop+BuildingDataRow, Archmage.Core",
                    "Archmage.GrainField+BuildingDataRow, Archmage.Core", "Archmage.Graveyard+BuildingDataRow, Archmage.Core", "Archmage.Healer+BuildingDataRow, Archmage.Core",
                    "Archmage.Herbalist+BuildingDataRow, Archmage.Core", "Archmage.Home+BuildingDataRow, Archmage.Core", "Archmage.Inn+BuildingDataRow, Archmage.Core",
                    "Archmage.Jeweler+BuildingDataRow, Archmage.Core", "Archmage.LoggingCamp+BuildingDataRow, Archmage.Core", "Archmage.Marketplace+BuildingDataRow, Archmage.Core",
                    "Archmage.Mine+BuildingDataRow, Archmage.Core", "Archmage.Monument+BuildingDataRow, Archmage.Core", "Archmage.MonumentToAGreatPerson+BuildingDataRow, Archmage.Core",
                    "Archmage.Outfitter+BuildingDataRow, Archmage.Core", "Archmage.Papermaker+BuildingDataRow, Archmage.Core", "Archmage.Pasture+BuildingDataRow, Archmage.Core",
                    "Archmage.Quarry+BuildingDataRow, Archmage.Core", "Archmage.Rubble+BuildingDataRow, Archmage.Core", "Archmage.Shipwright+BuildingDataRow, Archmage.Core",
                    "Archmage.Slaver+BuildingDataRow, Archmage.Core", "Archmage.Street+BuildingDataRow, Archmage.Core", "Archmage.Tailor+BuildingDataRow, Archmage.Core",
                    "Archmage.Temple+BuildingDataRow, Archmage.Core", "Archmage.Theatre+BuildingDataRow, Archmage.Core", "Archmage.TownCenter+BuildingDataRow, Archmage.Core",
                    "Archmage.TownWell+BuildingDataRow, Archmage.Core", "Archmage.Weaponsmith+BuildingDataRow, Archmage.Core", "Archmage.Weaver+BuildingDataRow, Archmage.Core",
                    "Archmage.Winery+BuildingDataRow, Archmage.Core", "Archmage.Location+BuildingDataRow, Archmage.Core", "Archmage.Town+BuildingDataRow, Archmage.Core",
                    "Archmage.TownRuins+BuildingDataRow, Archmage.Core", "Archmage.Lair+BuildingDataRow, Archmage.Core", "Archmage.Skirmish+BuildingDataRow, Archmage.Core",
                    "Archmage.Vault+BuildingDataRow, Archmage.Core", "Archmage.PlayerMageTower+BuildingDataRow, Archmage.Core"
                };

                foreach (string typeName in charIDListHoldersTypeNames)
                {
                    foreach (JObject charID in GetInstancesOfType(objectData, typeName))
                    {
                        RemoveValuesFromList(charID, "peopleHere", characterIdsToRemove);
                        RemoveValuesFromList(charID, "npcsIDs", characterIdsToRemove);
                    }
                }
                // Homes also list residents, so they get a second pass for residentsIDs.
                foreach (JObject charID in GetInstancesOfType(objectData, "Archmage.Home+BuildingDataRow, Archmage.Core"))
                {
                    RemoveValuesFromList(charID, "residentsIDs", characterIdsToRemove);
                }
                foreach (JObject household in GetInstancesOfType(objectData, "Archmage.Household+DataRow, Archmage.Core"))
                {
                    RemoveValuesFromList(household, "members", characterIdsToRemove);
                }

                // Each brain's lastSeen maps a character id to a fact id. For a removed character,
                // both the entry and its fact row are deleted.
                foreach (JObject brain in GetInstancesOfType(objectData, "Archmage.Brain+DataRow, Archmage.Core"))
                {
                    // Read into a typed Dictionary so entries can be removed by key, then written
                    // back with JObject.FromObject, which stores the ulong keys as JSON
                    // property-name strings.
                    Dictionary<ulong, ulong> lastSeen = GetValueOrDefaultFrom(brain, "lastSeen", new Dictionary<ulong, ulong>());

                    foreach (ulong idToRemove in characterIdsToRemove)
                    {
                        if (lastSeen.ContainsKey(idToRemove))
                        {
                            ulong factId = lastSeen[idToRemove];
                            lastSeen.Remove(idToRemove); //The actual remove
                            objectData.Remove(factId); //Garbage collection
                        }
                    }

                    brain["lastSeen"] = JObject.FromObject(lastSeen);

                    var memories = GetValueOrDefaultFrom(brain, "memories", new Dictionary<int, List<ulong>>()); //One entry pe note type
                    
                    // Each list in memories holds fact ids and is walked backwards, so RemoveAt
                    // keeps the unvisited indices valid. Facts whose whoTo is a removed character
                    // are dropped from the list, but the fact row itself stays in objectData.
                    foreach (var memoryList in memories)
                    {
                        var facts = memoryList.Value;
                        for (int i = facts.Count - 1; i >= 0; i--)
                        {

                            ulong factId = facts[i];
                            
                            // A fact already deleted through "lastSeen" above may also be listed
                            // here. It is not found, so its id is dropped from the list.
                            if (!objectData.TryGetValue(factId, out JObject fact))
                            {
                                facts.RemoveAt(i);
                                continue;
                            }

                            ulong whoToId = GetValueFrom<ulong>(fact, "whoTo");
                            if (characterIdsToRemove.Contains(whoToId))
                            {
                                facts.RemoveAt(i);
                            }
                        }
                    }

                    // The List values were edited in place through memoryList.Value, so
                    // serializing the dictionary again carries every removal above.
                    brain["memories"] = JObject.FromObject(memories);
                }

                // Strips removed character ids from the player's star lists and from the game's
                // tracked, hero and patrol lists.
                RemoveValuesFromList(currentPlayerData, "stars", characterIdsToRemove);
                RemoveValuesFromList(currentPlayerData, "superStars", characterIdsToRemove);
                RemoveValuesFromList(currentGameData, "trackedCharacters", characterIdsToRemove);
                RemoveValuesFromList(currentGameData, "heros", characterIdsToRemove);
                RemoveValuesFromList(currentGameData, "npcPatrols", characterIdsToRemove);

                {
                    // The player and each remaining character hold a relationships map keyed by
                    // character id. Removed ids are dropped as keys and the map is written back.
                    // Dictionary.Remove on an absent key does nothing, so maps with no link to a
                    // monster come back unchanged.
                    Dictionary<ulong, ulong> playerCharRelationships = GetValueOrDefaultFrom(currentPlayerData, "relationships", new Dictionary<ulong, ulong>());

                    foreach (var charIdToRemove in characterIdsToRemove)
                    {
                        playerCharRelationships.Remove(charIdToRemove);
                    }
                    currentPlayerData["relationships"] = JObject.FromObject(playerCharRelationships);

                    foreach (JObject character in GetInstancesOfType(objectData, "Archmage.Character+DataRow, Archmage.Core"))
                    {
                        Dictionary<ulong, ulong> charCharRelationships = GetValueOrDefaultFrom(character, "relationships", new Dictionary<ulong, ulong>());

                        foreach (var charIdToRemove in characterIdsToRemove)
                        {
                            charCharRelationships.Remove(charIdToRemove);
                        }
                        character["relationships"] = JObject.FromObject(charCharRelationships);
                    }
                }
            }
        }
        /// <summary>
        /// Removes every spell the player owns and refunds its experience into the matching
        /// school's stat experience, then deletes all remaining spell rows. A spell's school comes
        /// from spellSchoolsMap by its $type. A $type absent from the map makes the indexer throw
        /// KeyNotFoundException, so every owned spell type must appear there.
        /// </summary>
        private void MigrateSpells(Dictionary<ulong, JObject> objectData)
        {
            JObject currentWorldData = GetInstanceOfType(objectData, "Archmage.World+DataRow, Archmage.Core");
            JObject playerData = GetInstanceOfType(objectData, "Archmage.Player+PlayerDataRow, Archmage.Core");

            // statExp is read as a ulong object id, so the player row must contain it.
            JObject statExpData = GetInstanceById(objectData, (ulong)playerData["statExp"]);

            
            Dictionary<string, string> spellSchoolsMap = new Dictionary<string, string>() {
                { "Archmage.ArcaneInsight+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.ArcaneShield+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Banish+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Charm+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Daggerfall+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Darkness+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.DispelMagic+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.ElementalArmor+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Imbue+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.MageWeapon+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.MagicMissile+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Polymorph+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Silence+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Teleport+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.TestVFXBattlefield+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.TestVFXProjectile+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.TestVFXSpot+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.Vulnerability+DataRow, Archmage.Core", "Arcane" },
                { "Archmage.AcidBlast+DataRow, Archmage.Core", "Earth" },
                { "Archmage.EarthGrasp+DataRow, Archmage.Core", "Earth" },
                { "Archmage.Earthquake+DataRow, Archmage.Core", "Earth" },
                { "Archmage.Quicksand+DataRow, Archmage.Core", "Earth" },
                { "Archmage.RollingStone+DataRow, Archmage.Core", "Earth" },
                { "Archmage.SpellStinkCloud+DataRow, Archmage.Core", "Earth" },
                { "Archmage.StoneShield+DataRow, Archmage.Core", "Earth" },
                { "Archmage.WallOfStone+DataRow, Archmage.Core", "Earth" },
                { "Archmage.Web+DataRow, Archmage.Core", "Earth" },
                { "Archmage.Fireball+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Firespray+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Firestorm+DataRow, Archmage.Core", "Fire" },
                { "Archmage.FlameShield+DataRow, Archmage.Core", "Fire" },
                { "Archmage.FlameWave+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Haste+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Ignite+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Lava+DataRow, Archmage.Core", "Fire" },
                { "Archmage.ScorchingHeat+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Shrink+DataRow, Archmage.Core", "Fire" },
                { "Archmage.SpellLight+DataRow, Archmage.Core", "Fire" },
                { "Archmage.Blizzard+DataRow, Archmage.Core", "Ice" },
                { "Archmage.ColdSnap+DataRow, Archmage.Core", "Ice" },
                { "Archmage.ConeOfCold+DataRow, Archmage.Core", "Ice" },
                { "Archmage.Freeze+DataRow, Archmage.Core", "Ice" },
                { "Archmage.Frostbite+DataRow, Archmage.Core", "Ice" },
                { "Archmage.IceLance+DataRow, Archmage.Core", "Ice" },
                { "Archmage.IceShield+DataRow, Archmage.Core", "Ice" },
                { "Archmage.IceWall+DataRow, Archmage.Core", "Ice" },
                { "Archmage.Invisibility+DataRow, Archmage.Core", "Ice" },
                { "Archmage.OmegaColdSnap+DataRow, Archmage.Core", "Ice" },
                { "Archmage.Rain+DataRow, Archmage.Core", "Ice" },
                { "Archmage.WintersWrath+DataRow, Archmage.Core", "Ice" },
                { "Archmage.AirPocket+DataRow, Archmage.Core", "Storm" },
                { "Archmage.ChaosStormShield+DataRow, Archmage.Core", "Storm" },
                { "Archmage.Fly+DataRow, Archmage.Core", "Storm" },
                { "Archmage.Fog+DataRow, Archmage.Core", "Storm" },
                { "Archmage.ForcePush+DataRow, Archmage.Core", "Storm" },
                { "Archmage.Gale+DataRow, Archmage.Core", "Storm" },
                { "Archmage.LightningBolt+DataRow, Archmage.Core", "Storm" },
                { "Archmage.LightningStorm+DataRow, Archmage.Core", "Storm" },
                { "Archmage.Thunderclap+DataRow, Archmage.Core", "Storm" },
                { "Archmage.Tornado+DataRow, Archmage.Core", "Storm" }
            };
            // Running total of expCost per school. The spell loop fills it and the stat loop reads
            // it.
            Dictionary<string, int> schoolExpCosts = new Dictionary<string, int>
            {
                {"Arcane", 0},
                {"Earth", 0},
                {"Fire", 0},
                {"Ice", 0},
                {"Storm", 0}
            };
            // Maps each stat experience key to its school. A key outside 1 to 5 makes the lookup
            // throw KeyNotFoundException.
            Dictionary<int, string> statKeySchools = new Dictionary<int, string>
            {
                {5, "Arcane"},
                {4, "Earth"},
                {1, "Fire"},
                {2, "Ice"},
                {3, "Storm"}
            };
            foreach (var spellId in GetIdsFrom(playerData, "spells"))
            {
                JObject spellData = GetInstanceById(objectData, spellId);
                string spellType = GetValueFrom<string>(spellData, "$type");
                
                // A spell without expCost contributes 0 to its school.
                int expCost = GetValueOrDefaultFrom(spellData, "expCost", 0);

                string schoolName = spellSchoolsMap[spellType];
                schoolExpCosts[schoolName] += expCost;

                objectData.Remove(spellId);
            }

            // statExpKeys, statExpValues and statExpTotalValues are parallel arrays read and
            // written at the same index i.
            List<int> statExpKeys = GetValueOrDefaultFrom(statExpData, "statExpKeys", new List<int>());
            int statExpCount = statExpKeys.Count;
            for (int i = 0; i < statExpCount; i++)
            {
                string schoolName = statKeySchools[statExpKeys[i]];
                // The refund is double the spent cost. Fire spells costing 30 and 20 give 50, so
                // for key 1 a value of 100 becomes 200 and a total of 400 becomes 400 - 50 + 100 =
                // 450. The spendable value rises by twice the cost, while the total rises by the
                // cost once.
                int refundedExp = schoolExpCosts[schoolName] * 2;

                int newValue = (int)statExpData["statExpValues"][i] + refundedExp;
                int newTotalValue = (int)statExpData["statExpTotalValues"][i] - schoolExpCosts[schoolName] + refundedExp;
                statExpData["statExpValues"][i] = newValue;
                statExpData["statExpTotalValues"][i] = newTotalValue;
            }

            // Drops the id lists on the player and world rows, since the rows they pointed to are
            // gone.
            playerData.Remove("spells");
            currentWorldData.Remove("spellsIDs");

            // Also deletes spell rows the player did not own, which the loop above never visited.
            foreach (var type in spellSchoolsMap.Keys)
            {
                RemoveInstancesOfType(objectData, type);
            }
        }
        /// <summary>
        /// Deletes all armor, weapon and spell-book rows and pays gold for every inventory stack
        /// that held one. It then empties those stacks, zeroes equipment manager slots and clears
        /// the player's equipped weapon. The rows are deleted first, and only their returned ids
        /// are used afterwards to recognise affected stacks.
        /// </summary>
        private void MigrateEquipment(Dictionary<ulong, JObject> objectData)
        {
            JObject game = GetInstanceOfType(objectData, "Archmage.Game+DataRow, Archmage.Core");
            JObject player = GetInstanceOfType(objectData, "Archmage.Player+PlayerDataRow, Archmage.Core");
            JObject inventoryPlayer = GetInstanceOfType(objectData, "Archmage.InventoryPlayer+DataRow, Archmage.Core");

            List<ulong> totalEquipmentIDs = new List<ulong>();
            // The ulong ids returned by each call are gathered so stacks can be checked for them
            // after the rows are gone.
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Armor+ArmorDataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorCloth+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorLeather+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorPlate+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothBodyQ1+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothBodyQ2+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothFeetQ1+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothFeetQ2+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothHeadQ1+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothHeadQ2+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.ArmorClothQuality+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Weapon+WeaponDataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Axe+AxeDataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Bow+BowDataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Crossbow+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Dagger+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Mace+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Polearm+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Staff+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Sword1H+DataRow, Archmage.Core"));
            totalEquipmentIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.Sword2H+DataRow, Archmage.Core"));

            List<ulong> totalSpell2BookIDs = new List<ulong>();
            totalSpell2BookIDs.AddRange(RemoveInstancesOfType(objectData, "Archmage.BookSpell+DataRow, Archmage.Core"));

            // Inventories eligible for the gold payment: the player's, every tower inventory, and
            // every id in the game's inventories list. Affected stacks in any other inventory are
            // emptied without payment.
            List<JObject> inventories = new List<JObject>();
            inventories.Add(inventoryPlayer);
            inventories.AddRange(GetInstancesOfType(objectData, "Archmage.TowerInventory+DataRow, Archmage.Core"));
            foreach (var inventoryId in GetValueOrDefaultFrom(game, "inventories", new List<ulong>()))
            {
                JObject inventory = GetInstanceById(objectData, inventoryId);
                inventories.Add(inventory);
            }

            // Maps each stack JObject to the inventory JObject of its slot, using objectData's
            // indexer, which throws if either id is missing. The lookup in the stack loop below
            // throws KeyNotFoundException for an affected stack that has no slot here.
            Dictionary<JObject, JObject> slotToInventory = new Dictionary<JObject, JObject>();
            foreach (JObject slot in GetInstancesOfType(objectData, "Archmage.InventorySlot+DataRow, Archmage.Core"))
            {
                ulong stackId = GetValueFrom<ulong>(slot, "itemStackID");
                ulong invId = GetValueFrom<ulong>(slot, "inventory");

                JObject stack = objectData[stackId];
                JObject inv = objectData[invId];
                slotToInventory[stack] = inv;
            }

            List<JObject> bookSchools = new List<JObject>();

            bookSchools.AddRange(GetInstancesOfType(objectData, "Archmage.BookSchool+DataRow, Archmage.Core"));
            // Clamps every school book's rarity into 3..4. A missing rarity (read as 0) or 1
            // becomes 3, 6 becomes 4, and 3 and 4 stay as they are.
            foreach (var schoolBook in bookSchools)
            {
                //EXPBOOKSWITCH
                int itemRarity = GetValueOrDefaultFrom(schoolBook, "rarity", 0);
                if (itemRarity < 3)
                {
                    schoolBook["rarity"] = 3;
                }
                if (itemRarity > 4)
                {
                    schoolBook["rarity"] = 4;
                }
            }

            // A stack is affected if any of its item ids is among the removed equipment or
            // spell-book ids.
            foreach (var stack in GetInstancesOfType(objectData, "Archmage.InventoryItemStack+DataRow, Archmage.Core"))
            {
                if (stack.ContainsKey("itemsIDs"))
                {
                    var itemIds = GetValueOrDefaultFrom(stack, "itemsIDs", new List<ulong>());

                    bool isEquipment = itemIds.ContainsAny(totalEquipmentIDs);
                    bool isSpell2Book = itemIds.ContainsAny(totalSpell2BookIDs);

                    if (isEquipment || isSpell2Book)
                    {
                        JObject inventory = slotToInventory[stack];
                        if (inventories.Contains(inventory))
                        {
                            // The payment counts every item id in the stack, not only the removed
                            // ones, so a stack of 3 adds 3 * 1000 = 3000 gold.
                            int gold = GetValueOrDefaultFrom(inventory, "gold", 0);
                            int goldValue = itemIds.Count * 1000; // flat value, since spells lost.
                            inventory["gold"] = gold + goldValue;
                        }

                        //Force equipment items to vanish
                        stack.Remove("itemsIDs");
                    }
                }
            }

            // Each equipmentStoreValue entry of every equipment manager is set to 0 in place, and
            // the array keeps its length.
            foreach (var equipmentMan in GetInstancesOfType(objectData, "Archmage.EquipmentManager+DataRow, Archmage.Core"))
            {
                {
                    int equipmentCount = GetValueOrDefaultFrom(equipmentMan, "equipmentStoreValue", new List<int>()).Count;
                    for (int i = 0; i < equipmentCount; i++)
                    {
                        equipmentMan["equipmentStoreValue"][i] = 0;
                    }
                }

            }

            // Player weapon is just one lone instance. Set to zero and remove instance.
            ulong currentEquippedWeaponId = GetValueOrDefaultFrom<ulong>(player, "equippedWeapon", 0);
            // A missing equippedWeapon reads as 0. Dictionary.Remove on an absent key just returns
            // false.
            objectData.Remove(currentEquippedWeaponId);
            player["equippedWeapon"] = 0;
        }
        /// <summary>
        /// Removes tiersKnown from the player. If the dungeon file shows the player inside a
        /// dungeon, it resets the position to -1, level 0, x 0 and y 0 and rewrites the file;
        /// otherwise the file is not written.
        /// </summary>
        private void MigratePlayer(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            JObject player = GetInstanceOfType(objectData, "Archmage.Player+PlayerDataRow, Archmage.Core");
            player.Remove("tiersKnown");

            string dungeonFilePath = folderPath + GameSaveSystem.DungeonFile;
            JObject dungeonData = GetFileAsJObject(dungeonFilePath);
            if (GetValueFrom<int>(dungeonData, "playerCurrentlyInDungeon") != -1)
            {
                dungeonData["playerCurrentlyInDungeon"] = -1;
                dungeonData["playerCurrentlyOnLevel"] = 0;

                dungeonData["playerCurrentlyOnX"] = 0;
                dungeonData["playerCurrentlyOnY"] = 0;

                SaveJObjectOverFile(dungeonFilePath, dungeonData);
            }
        }
        /// <summary>
        /// Tags each row of the listed item classes with newTemplateId set to its class name, so a
        /// row of type "Archmage.Torch+DataRow, Archmage.Core" gets "Torch". Only rows whose $type
        /// matches the exact "Archmage.&lt;name&gt;+DataRow, Archmage.Core" pattern are found. Rows
        /// of other names or row kinds get no field.
        /// </summary>
        private void MigrateItems(Dictionary<ulong, JObject> objectData)
        {
            List<string> templateNames = new List<string>{"Acid", "Antidote", "Bandage", "Body", "Caltrops", "ClimbingKit", "Crowbar", "DispelGem", "DungeonKey", "DungeonMap", "EngravedHatchet", "EngravedLockpick", "EngravedPickaxe", "EngravedThievesTools", "FishingPole", "FluffyTowel", "Gear", "GemItem", "Hatchet", "ItemAddBuff", "ItemCreature", "ItemRemoveBuff", "Letter", "LiquidFire", "Lockpick", "Manacle", "Net", "Oil", "Pickaxe", "Prisoner", "Purse", "QuestItem", "ReinforcedCrowbar", "Rope", "SleepDart", "Smokesticks", "SturdyHatchet", "SturdyLockpick", "SturdyPickaxe", "SturdyThievesTools", "SunrodTorch", "Sunstone", "TanglefootBag", "TenFootPole", "ThievesTools", "Thunderstone", "Torch", "Towel", "TreasureMap", "Book", "BookBiography", "BookMonster", "BookPersonal", "BookRecipe", "BookSchool", "BookSkill", "DQRenegadeNotes", "BottleAle", "BottleGoldenAle", "BottleSmallBeer", "BottleCider", "BottleBeer", "BottleMead", "BottleLongbeardLager", "BottleSpirit", "BottleJijijack", "BottleKassianWhiskey", "BottleMinotaursMane", "BottleTrollBloodwine", "BottleWine", "BottleSpicedWine", "BottleFineWine", "BottleSparklingWine", "Drink", "DrinkAle", "DrinkBeer", "DrinkCider", "DrinkCommonWine", "DrinkFeyKiss", "DrinkFineWine", "DrinkGoldenAle", "DrinkJijijack", "DrinkKassianWhiskey", "DrinkLongbeardLager", "DrinkMead", "DrinkMinotaursMane", "DrinkSmallBeer", "DrinkSparklingWine", "DrinkSpicedWine", "DrinkTrollBloodwine", "Equipment", "EquipmentShield", "Amulet", "Ring", "CommonRations", "Food", "FoodBearSausage", "FoodBearStew", "FoodBeef", "FoodBeefJerky", "FoodBreastmilk", "FoodCheeseCrimson", "FoodCheeseMild", "FoodCheeseSharp", "FoodCheeseSmoked", "FoodCheeseSoft", "FoodCheeseStone", "FoodCheeseToastedNut", "FoodChocolate", "FoodCookedGrains", "FoodCrispyBacon", "FoodCrispyChicken", "FoodCrockJerky", "FoodDeepFriedAgave", "FoodDeepFriedElkBalls", "FoodVenisonSausage", "FoodDriedFish", "FoodDriedFruit", "FoodDumplingSoup", "FoodEmpireCake", "FoodFlatbread", "FoodFriedEggs", "FoodFriedFish", "FoodFriedNoodles", "FoodFriedRice", "FoodFritta", "FoodGameStew", "FoodGarlicPepperSteak", "FoodGlazedRootVegetables", "FoodGlazedYakka", "FoodGreenStirfy", "FoodHorsebread", "FoodJijiFruitPie", "FoodLegofLamb", "FoodLongNoodles", "FoodLynxJerky", "FoodLynxSteak", "FoodMuttonMash", "FoodNut", "FoodNutCookie", "FoodPigeonPie", "FoodPorridge", "FoodPotPie", "FoodPottageSurprise", "FoodRackofRibs", "FoodRedStirfry", "FoodRoastedRootVegetables", "FoodRoastElk", "FoodRootCrisps", "FoodRotisserieChicken", "FoodRyeBread", "FoodScorpionSurprise", "FoodSeafoodSouffle", "FoodSmokedVenison", "FoodSnowSalad", "FoodSpicyBeef", "FoodSpicyVegetableStew", "FoodSquareNoodles", "FoodSteamRice", "FoodStickyBun", "FoodStoneBread", "FoodVegetableStew", "FoodYellowNoodleSoup", "FoodYellowSeedBread", "OdorlessRations", "SackOfFineRations", "TrailRations", "UnpleasentRations", "Foodstuff", "Item", "ItemCamp", "Bonemeal", "CocoaBean", "Egg", "FireSeed", "Garlic", "Ginger", "Honey", "JijiFruit", "LemonGrass", "Nuts", "PurpleAgave", "Rose", "SnowMoss", "YellowAgave", "Bacon", "Elk", "ItemMeat", "MeatBear", "MeatCrock", "MeatElk", "MeatGoblin", "MeatHuman", "MeatLynx", "MeatScorpion", "MeatSpider", "MeatVenison", "MeatWolf", "MeatYakka", "Art", "BlackSand", "Boat", "BoatMagicShip", "BoatRowBoat", "BoatShip", "Clothing", "Copper", "Dye", "Fish", "FloatStone", "Furniture", "Glass", "Glowstone", "Grains", "Herbs", "HexLandClaim", "Jade", "Jewelry", "Livestock", "Marble", "Metal", "PaintingLarge", "PaintingMedium", "PaintingSmall", "Paper", "Potion", "SculptureLarge", "SculptureMedium", "SculptureSmall", "Silver", "Spirits", "StainedGlass", "Stone", "Textiles", "Tools", "Wine", "Wood", "Trinket", "Trophy"};

            foreach (var templateName in templateNames)
            {
                foreach (var item in GetInstancesOfType(objectData, "Archmage." + templateName + "+DataRow, Archmage.Core"))
                {
                    item["newTemplateId"] = templateName;
                }
            }
        }
        /// <summary>
        /// Removes the given characters from the Facts row's tables, identifying each by its
        /// instanceID field, which defaults to 0. Each fact key names a data object by id, and
        /// three layouts are handled: flat tables keyed by character, the owner table whose values
        /// are characters, and the children and parents list tables. The Facts row's own
        /// source-object arrays are trimmed last. In each layout the arrays are parallel, so every
        /// removal deletes the same index from each.
        /// </summary>
        private void RemoveCharactersFromFacts(Dictionary<ulong, JObject> objectData, List<JObject> characters)
        {
            JObject facts = GetInstanceOfType(objectData, "Archmage.Facts+DataRow, Archmage.Core");
            List<ulong> idsToCull = new List<ulong>();

            foreach (var character in characters)
            {
                ulong id = GetValueOrDefaultFrom(character, "instanceID", (ulong)0);
                idsToCull.Add(id);
            }

            // Flat tables: dataKeys holds a character id, with dataValues and valueIsReference at
            // the same index. An entry is removed when its key is a culled character, and a key
            // absent from the Facts row is skipped.
            foreach (var key in new List<string>{"birth", "gender", "firstName", "familyName", "job", "wealth", "personality", "raceType", "handedness", "wellbeing", "hometown", "secret", "interests", "jokes", "equipmentManager", "adopted", "deathData", "captor", "infertile", "menopause", "favoriteFood", "interrogated", "taughtPlayerSkill", "timeForPlayer", "familyOfOrigin", "familyImmediate", "household"})
            {
                if (facts.ContainsKey(key))
                {
                    ulong id = GetValueFrom<ulong>(facts, key);
                    JObject dataProp = GetInstanceById(objectData, id);

                    List<ulong> dataKeys = GetValueOrDefaultFrom(dataProp, "dataKeys", new List<ulong>());
                    JArray dataValues = GetValueOrDefaultFrom(dataProp, "dataValues", new JArray());
                    JArray valueIsReference = GetValueOrDefaultFrom(dataProp, "valueIsReference", new JArray());

                    // Walked backwards so RemoveAt on all three arrays keeps the unvisited indices
                    // aligned.
                    for (int i = dataKeys.Count - 1; i >= 0; i--)
                    {
                        ulong entryId = dataKeys[i];
                        if (idsToCull.Contains(entryId))
                        {
                            dataKeys.RemoveAt(i);
                            dataValues.RemoveAt(i);
                            valueIsReference.RemoveAt(i);
                        }
                    }

                    dataProp["dataKeys"] = new JArray(dataKeys);
                    dataProp["dataValues"] = new JArray(dataValues);
                    dataProp["valueIsReference"] = new JArray(valueIsReference);
                }
            }

            // The owner table is the reverse case: the culled character appears as the value.
            // Values are read as nullable, and null entries are always kept.
            foreach (var key in new List<string>{"owner"})
            {
                if (facts.ContainsKey(key))
                {
                    ulong id = GetValueFrom<ulong>(facts, key);
                    JObject dataProp = GetInstanceById(objectData, id);

                    JArray dataKeys = GetValueOrDefaultFrom(dataProp, "dataKeys", new JArray());
                    List<ulong?> dataValues = GetValueOrDefaultFrom(dataProp, "dataValues", new List<ulong?>());
                    JArray valueIsReference = GetValueOrDefaultFrom(dataProp, "valueIsReference", new JArray());

                    // The loop bound comes from dataKeys while the same index is used on
                    // dataValues, so the two must have equal length.
                    for (int i = dataKeys.Count - 1; i >= 0; i--)
                    {
                        ulong? entryId = dataValues[i];
                        if (entryId != null && idsToCull.Contains((ulong)entryId))
                        {
                            dataKeys.RemoveAt(i);
                            dataValues.RemoveAt(i);
                            valueIsReference.RemoveAt(i);
                        }
                    }

                    dataProp["dataKeys"] = new JArray(dataKeys);
                    dataProp["dataValues"] = new JArray(dataValues);
                    dataProp["valueIsReference"] = new JArray(valueIsReference);
                }
            }


            // List tables: listDataKeys, listDataValues and listValueIsReference are parallel, and
            // listCounts maps each key to the length of its inner list.
            foreach (var key in new List<string>{"children", "parents"})
            {
                if (facts.ContainsKey(key))
                {
                    ulong id = GetValueFrom<ulong>(facts, key);
                    JObject dataProp = GetInstanceById(objectData, id);
                    
                    List<ulong> listDataKeys = GetValueOrDefaultFrom(dataProp, "listDataKeys", new List<ulong>());
                    Dictionary<ulong, int> listCounts = GetValueOrDefaultFrom(dataProp, "listCounts", new Dictionary<ulong, int>());
                    List<JArray> listDataValues = GetValueOrDefaultFrom(dataProp, "listDataValues", new List<JArray>());
                    List<JArray> listValueIsReference = GetValueOrDefaultFrom(dataProp, "listValueIsReference", new List<JArray>());

                    // We have a case of double nested lists, where outer list has data keys as String/FamilyType, that refernces a CharacterID which is then a list of chars in the fam...
                    // in this case we are removing the Char Id in both places, which at least means we use only 1 remove path for both cases...
                    for (int i = listDataKeys.Count - 1; i >= 0; i--)
                    {
                        ulong listDataKey = listDataKeys[i];


                        if (idsToCull.Contains(listDataKey))
                        {
                            // It's a member of household directly, and holds a family reference (siblings, parents)
                            listDataKeys.RemoveAt(i);
                            listCounts.Remove(listDataKey);
                            listDataValues.RemoveAt(i);
                            listValueIsReference.RemoveAt(i);
                        }
                        else
                        {
                            // It's a reference key - for instance FamilyMother has a list of recipient memebrs as a list reference.
                            JArray listData = listDataValues[i];
                            // Inner lists are walked backwards too. listData and listDataValues[i]
                            // are the same JArray, so a removal through either shows in both. For
                            // example, key 10 holding [5, 7] with count 2 becomes [5] with count 1
                            // when 7 is culled.
                            for (int j = listData.Count - 1; j >= 0; j--)
                            {
                                ulong dataKey = (ulong)listData[j];
                                if (idsToCull.Contains(dataKey))
                                {
                                    listDataValues[i].RemoveAt(j);
                                    listValueIsReference[i].RemoveAt(j);
                                    // listCounts is indexed by the outer key and must contain it,
                                    // or this throws KeyNotFoundException.
                                    listCounts[listDataKey]--;
                                }
                            }
                        }
                    }

                    dataProp["listDataKeys"] = new JArray(listDataKeys);
                    // Written back through JObject.FromObject, so the ulong keys become
                    // property-name strings.
                    dataProp["listCounts"] = JObject.FromObject(listCounts);
                    dataProp["listDataValues"] = new JArray(listDataValues);
                    dataProp["listValueIsReference"] = new JArray(listValueIsReference);
                }
            }

            {
                // These source-object arrays sit on the Facts row itself and are parallel, so an
                // id and its two companion values are removed together.
                List<ulong> sourceObjectIds = GetValueOrDefaultFrom(facts, "sourceObjectIds", new List<ulong>());
                JArray sourceObjectSourceIds = GetValueOrDefaultFrom(facts, "sourceObjectSourceIds", new JArray());
                JArray sourceObjectReferences = GetValueOrDefaultFrom(facts, "sourceObjectReferences", new JArray());

                for (int i = sourceObjectIds.Count - 1; i >= 0; i--)
                {
                    ulong dataKey = sourceObjectIds[i];
                    if (idsToCull.Contains(dataKey))
                    {
                        sourceObjectIds.RemoveAt(i);
                        sourceObjectSourceIds.RemoveAt(i);
                        sourceObjectReferences.RemoveAt(i);
                    }
                }
                facts["sourceObjectIds"] = new JArray(sourceObjectIds);
                // The two JArrays were edited in place, so they are assigned back as they are;
                // only the id list needs a new JArray.
                facts["sourceObjectSourceIds"] = sourceObjectSourceIds;
                facts["sourceObjectReferences"] = sourceObjectReferences;
            }
        }
        /// <summary>
        /// Deletes all BattlePlan rows and strips planID from every patrol, since the plans it
        /// pointed to are gone. A mapIcon of "skeleton" becomes "crocodon"; a patrol with no
        /// mapIcon reads null and is left as is.
        /// </summary>
        private void MigratePatrols(Dictionary<ulong, JObject> objectData)
        {
            RemoveInstancesOfType(objectData, "Archmage.BattlePlan+DataRow, Archmage.Core");
            foreach (var patrol in GetInstancesOfType(objectData, "Archmage.Patrol+DataRow, Archmage.Core"))
            {
                patrol.Remove("planID");
                if (GetValueOrDefaultFrom<string>(patrol, "mapIcon", null) == "skeleton")
                {
                    patrol["mapIcon"] = "crocodon";
                }
            }
        }
        private void MigrateLairs(Dictionary<ulong, JObject> objectData)
        {
            // Strips chieftainID from every lair row of this exact type string.
            foreach (var lair in GetInstancesOfType(objectData, "Archmage.Lair+LairDataRow, Archmage.Core"))
            {
                lair.Remove("chieftainID");
            }
        }
        /// <summary>
        /// Retypes the single RaceSkeleton row in place as RaceCrocodon, keeping its id and other
        /// fields, so references to that id still resolve. It runs before RemoveUnsupportedTypes,
        /// which therefore sees the new type string.
        /// </summary>
        private void MigrateRaces(Dictionary<ulong, JObject> objectData)
        {
            JObject raceSkeleton = GetInstanceOfType(objectData, "Archmage.RaceSkeleton+DataRow, Archmage.Core");
            raceSkeleton["$type"] = "Archmage.RaceCrocodon+DataRow, Archmage.Core";
        }
    }
}
