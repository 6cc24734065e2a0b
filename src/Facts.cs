/*
 * Holds every fact object as a public static field and keeps, on the Facts instance reached
 * through Game.Instance.facts, a registry of fact sources keyed by id, each with a reference
 * count. RegisterSource and DecreaseReferenceCount add and release references, and GetSource turns
 * a stored id back into its object. Maintenance and debug helpers find the fact fields by
 * reflection to reset them, expire entries, log one source's values, check registry counts against
 * the ids the facts hold, and tally ids between calls. For saving, CreateDataRow writes each
 * fact's row id plus the registry as parallel lists, and FillReference reassigns the static fields
 * and rebuilds the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Defiance;
using QFSW.QC;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Quantum Console attribute that puts "Facts." in front of command names declared in this
    /// class. The fact objects are static and so shared by the whole game, while the source
    /// registry is per instance and is read through Game.Instance.facts.
    /// </summary>
    [CommandPrefix("Facts.")]
    public class Facts : ISaveable
    {
    #region factDefinitions
        /// <summary>
        /// Every public static fact field is picked up by reflection in the reset, expiry, logging
        /// and overview helpers. To be saved, a new fact also needs a DataRow field, a line in
        /// CreateDataRow and a line in FillReference.
        /// </summary>
        public static FactBirthdate<WorldDate> birth = new FactBirthdate<WorldDate>();
        public static FactGender<GenderData> gender = new FactGender<GenderData>();
        public static FactFirstName<string> firstName = new FactFirstName<string>();
        public static FactFamilyName<string> familyName = new FactFamilyName<string>();

        public static FactRival<RivalData> rival = new FactRival<RivalData>();
        public static FactLastKnownLocation<LastKnownData> lastKnown = new FactLastKnownLocation<LastKnownData>();

        public static FactJob job = new FactJob();
        public static FactWealth<Wealth> wealth = new FactWealth<Wealth>();

        public static FactPersonality<Personality> personality = new FactPersonality<Personality>();
        /// <summary>
        /// Constructed with RaceType.Human as an argument, as timeForPlayer is constructed with 10
        /// in InitializeCustomFacts.
        /// </summary>
        public static FactGeneric<RaceType> raceType = new FactGeneric<RaceType>(RaceType.Human);
        public static FactHandedness<bool> handedness = new FactHandedness<bool>();
        public static FactWellbeing<float> wellbeing = new FactWellbeing<float>();

        public static FactHometown<Town> hometown = new FactHometown<Town>();
        public static FactSecret<Secret> secret = new FactSecret<Secret>();
        public static FactInterests<Interests> interests = new FactInterests<Interests>();
        public static FactJokes<List<Joke>> jokes = new FactJokes<List<Joke>>();

        public static FactEquipmentManager<EquipmentManager> equipmentManager = new FactEquipmentManager<EquipmentManager>();
        public static FactGeneric<bool> adopted = new FactGeneric<bool>();
        public static FactGeneric<DeathData> deathData = new FactGeneric<DeathData>();
        public static FactGeneric<Lair> captor = new FactGeneric<Lair>();

        public static FactInfertile<bool> infertile = new FactInfertile<bool>();
        public static FactMenopause<int> menopause = new FactMenopause<int>();
        /// <summary>
        /// Builds the two facts whose constructors take a value or a func. Their fields have no
        /// initializer, so they stay null until this runs or FillReference assigns them. While
        /// null, reflection skips them and CreateDataRow stores 0 for them.
        /// </summary>
        public static void InitializeCustomFacts()
        {
            // A lambda is passed, so Food.AllRecipes is not called here but only when FactGeneric
            // invokes it.
            favoriteFood = new FactGeneric<Recipe>(() => Food.AllRecipes());
            timeForPlayer = new FactGeneric<int>(10);
        }
        /// <summary>
        /// Null until InitializeCustomFacts or FillReference assigns it.
        /// </summary>
        public static FactGeneric<Recipe> favoriteFood;
        public static FactGeneric<bool> interrogated = new FactGeneric<bool>();
        public static FactGeneric<bool> taughtPlayerSkill = new FactGeneric<bool>();
        /// <summary>
        /// Null until InitializeCustomFacts or FillReference assigns it.
        /// </summary>
        public static FactGeneric<int> timeForPlayer;

        public static FactFamilyOfOrigin<Family> familyOfOrigin = new FactFamilyOfOrigin<Family>();
        public static FactFamilyImmediate<Family> familyImmediate = new FactFamilyImmediate<Family>();
        public static FactHousehold<Household> household = new FactHousehold<Household>();
        public static FactGenericList<OutOfSyncData> outOfSyncFacts = new FactGenericList<OutOfSyncData>();
        public static FactSimulatable<SimulatableObject> simulatable = new FactSimulatable<SimulatableObject>();
        public static FactLastUpdated<WorldDate> factsLastUpdated = new FactLastUpdated<WorldDate>();
        public static FactUpdatableFacts<List<IFactUpdatable>> updatableFacts = new FactUpdatableFacts<List<IFactUpdatable>>();

        public static FactChildren<Character> children = new FactChildren<Character>();
        public static FactParents<Character> parents = new FactParents<Character>();
        public static FactTracks<Tracks> tracks = new FactTracks<Tracks>();
        public static FactBuildings<Building> buildings = new FactBuildings<Building>();
        public static FactLocationInventory<Inventory> locationInventory = new FactLocationInventory<Inventory>();

        public static FactOwner<Character> owner = new FactOwner<Character>();
        public static FactGenericList<JobOpening> jobOpenings = new FactGenericList<JobOpening>();
        public static FactShopInventory<Inventory> shopInventory = new FactShopInventory<Inventory>();

        public static FactMerchant<Merchant> merchant = new FactMerchant<Merchant>();
        public static FactMayor<JobMayor> mayor = new FactMayor<JobMayor>();
        public static FactInnkeeper<JobInnkeeper> innkeeper = new FactInnkeeper<JobInnkeeper>();
        public static FactTownExists<bool> townStillExists = new FactTownExists<bool>();
        public static FactTradeSourceBlock<TradeSourceBlock> tradeSourceBlock = new FactTradeSourceBlock<TradeSourceBlock>();

#endregion factDefinitions
        

        /// <summary>
        /// Runs in three steps. It rebuilds the custom facts first, so the fresh objects are
        /// included in the reset loop. It then resets every fact reached by reflection. Last, it
        /// empties the source registry, because ResetData on the facts does not touch the counts
        /// kept there.
        /// </summary>
        public static void ResetFactsData()
        {
            // Clears the shared random generator kept at the bottom of the class.
            random = null;

            //need to reconstruct all our static variables for facts since we allow them to take input in their default funcs, in these cases a default value.
            InitializeCustomFacts();

            //enumerate all the facts and reset the facts seperately from their source objects.
            foreach (var fact in GetAllFactsThroughReflection())
            {
                // Only non-null fields holding an IBaseFact are reached, as filtered by
                // GetAllFactsThroughReflection.
                fact.ResetData();
            }

            //The source objects track the number of references to them, so they need to be reset manually.
            if (Game.Instance != null && Game.Instance.facts != null)
            {
                // Skipped when there is no game instance yet, since the registry only exists on
                // Game.Instance.facts.
                Game.Instance.facts.sourceObjects.Clear();
            }
        }

        //Every source is stored once, together with the number of references to it.
        public static void RegisterSource(IFactable source)
        {
            // A null source has no id to key on, so it is logged as error 574 and ignored.
            if (source == null)
            {
                DLogger.Error(574, "Could not register a source because it was null.", ProcessTag.Facts);
                return;
            }

            // The registry lives on Game.Instance.facts, so nothing can be recorded without it.
            if (Game.Instance == null)
            {
                DLogger.Error(575, "Could not register a source because Instance, which is supposed to store all our facts, was null.", ProcessTag.Facts);
                return;
            }
            
            Facts facts = Game.Instance.facts;
            // A source is stored once per id, and a repeat registration only raises its count. For
            // example, registering the same id three times leaves a count of 3.
            if (facts.sourceObjects.ContainsKey(source.id))
            {
                //we only need consider a source as 1 reference added
                int sourceObjectCount = facts.sourceObjects[source.id].Item2;
                // The object passed in replaces the stored one under the same id, along with the
                // raised count.
                facts.sourceObjects[source.id] = (source, sourceObjectCount + 1);
                return;
            }

            // First registration of an id starts the count at 1.
            facts.sourceObjects.Add(source.id, (source, 1));
        }

        /// <summary>
        /// Reverses one RegisterSource call. A count of 2 becomes 1 and stays stored, while a count
        /// of 1 reaches 0 and the entry is removed. An unknown id is logged as error 576 and
        /// nothing changes.
        /// </summary>
        public static void DecreaseReferenceCount(IFactable source)
        {
            Facts facts = Game.Instance.facts;
            if (!facts.sourceObjects.ContainsKey(source.id))
            {
                DLogger.Error(576, $"Unable to deregister {source}. It doesn't appear to be registerd.", ProcessTag.Facts);
                return;
            }

            int sourceObjects = facts.sourceObjects[source.id].Item2;
            --sourceObjects;

            // Only positive counts are written back, so no entry is ever kept with a count of 0.
            if (sourceObjects > 0)
            {
                facts.sourceObjects[source.id] = (source, sourceObjects);
                return;
            }

            // After removal, GetSource and SourceRegistered treat the id as unknown.
            facts.sourceObjects.Remove(source.id);
        }

        /// <summary>
        /// Looks up the object registered for an id. It returns null, with an error logged, both
        /// for an unknown id and for an entry whose stored source is null. FillReference can store
        /// such null entries when a saved source row does not resolve to an IFactable.
        /// </summary>
        public static IFactable GetSource(ulong id)
        {
            Dictionary<ulong, (IFactable, int)> sourceObjects = Game.Instance.facts.sourceObjects;

            if (!sourceObjects.ContainsKey(id))
            {
                DLogger.Error(577, $"Failed to find a source object for the id [{id}]", ProcessTag.Facts);
                return null;
            }

            IFactable source = sourceObjects[id].Item1;

            // Catches registry entries that hold an id but no object.
            if (source == null)
            {
                DLogger.Error(578, $"Failed to cast the source object {sourceObjects[id].Item1.GetType()} for the id [{id}] to a IFactable", ProcessTag.Facts);
                return null;
            }

            return source;
        }

        /// <summary>
        /// Plain key check with no logging, for callers that must not trigger the errors GetSource
        /// raises.
        /// </summary>
        public static bool SourceRegistered(ulong id) => Game.Instance.facts.sourceObjects.ContainsKey(id);

        /// <summary>
        /// GetMembers without binding flags returns only public members, so the private
        /// sourceObjects field is never seen. All fields here are static, so GetValue ignores the
        /// Type object passed as its instance argument.
        /// </summary>
        public static List<IBaseFact> GetAllFactsThroughReflection()
        {
            List<IBaseFact> facts = new List<IBaseFact>();

            Type type = typeof(Facts);

            FieldInfo[] members = type.GetMembers().OfType<FieldInfo>().ToArray();

            foreach (var memberInfo in members)
            {
                // Value-typed and string fields cannot hold a fact object, so they are skipped
                // before any value is read.
                if (memberInfo.FieldType.IsValueType) continue;

                if (memberInfo.FieldType == typeof(string)) continue;

                IBaseFact fact = memberInfo.GetValue(type) as IBaseFact;

                // The as-cast drops non-fact fields such as oldFactTally and random, and fact
                // fields that are still null, such as favoriteFood before InitializeCustomFacts.
                if (fact == null) continue;

                facts.Add(fact);
            }

            return facts;
        }

        /// <summary>
        /// Goes through every fact that also implements IFactExpirable, resolves each id it holds
        /// to its source, and lets the fact expire the entries it reports as expired.
        /// </summary>
        public static void RemoveExpiredFacts()
        {
            foreach (IBaseFact fact in GetAllFactsThroughReflection())
            {
                if (fact is not IFactExpirable expirableFact) continue;

                
                // The fact's ids are read once before the loop, and Expire is called while
                // indexing into that list.
                List<ulong> sourceIds = fact.GetAllIDs();
                for (int i = 0; i < sourceIds.Count; i++)
                {
                    // An id missing from the registry gives null here, with error 577 logged, and
                    // that null is passed on to HasExpired unchanged.
                    IFactable source = GetSource(sourceIds[i]);

                    if (expirableFact.HasExpired(source))
                    {
                        expirableFact.Expire(source);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one log entry listing, for every fact field, the value reported for this source,
        /// then appends the source's registry count. Entries whose value string is exactly "NA" are
        /// left out.
        /// </summary>
        public static void LogAllFactsFor(IFactable source)
        {
            string logContent = $"Source: {source}\nID: {source.id}\n";

            Type type = typeof(Facts);
            var memberInfos = type.GetMembers();

            foreach (var memberInfo in memberInfos)
            {
                if (memberInfo is not FieldInfo fieldInfo) continue;

                //Skips fields that are not facts.
                if (fieldInfo.FieldType?.GetMethod("GetValueAsString") == null) continue;

                string memberName = memberInfo.Name;
                var myFact = fieldInfo.GetValue(type);

                // Invoked by reflection on the field's value with the source as its only argument.
                // The result is dynamic, so the "NA" comparison and the string interpolation are
                // resolved at run time.
                dynamic valueAsString = fieldInfo.FieldType?.GetMethod("GetValueAsString")?.Invoke(myFact, new object[] { source });

                if (valueAsString == "NA") continue;
                logContent += $"Fact [{memberName}]: {valueAsString}\n";
            }

            Facts facts = Game.Instance.facts;
            int referenceCount = 0;
            // A source missing from the registry is reported with 0 references instead of failing.
            if (facts.sourceObjects.ContainsKey(source.id))
            {
                referenceCount = facts.sourceObjects[source.id].Item2;
            }
            logContent += $"sourceObjects contains {referenceCount} references\n";

            Debug.Log(logContent);
        }
        /// <summary>
        /// Expects the source to be registered, because the dictionary indexer throws for an
        /// unknown id. LogSourceObjectReferenceCount logs that case instead of throwing.
        /// </summary>
        public static void LogFactReferenceCount(IFactable source)
        {
            Facts facts = Game.Instance.facts;
            int count = facts.sourceObjects[source.id].Item2;

            Debug.Log($"Reference count for source {source}: {count}");
        }
        public static void LogSourceReference(IFactable source)
        {
            Dictionary<ulong, (IFactable, int)> sourceObjects = Game.Instance.facts.sourceObjects;

            Debug.Log($"Source object {source} registered: {sourceObjects.ContainsKey(source.id)}");
        }
        /// <summary>
        /// Cross-checks the registry in two passes. The first pass counts how many times each id
        /// appears across all facts and, per fact, logs ids with no registry entry. The second pass
        /// compares those counts with the stored reference counts. For example, if id 7 appears in
        /// children and in parents but the registry holds 3, a mismatch of 3 against 2 is logged.
        /// </summary>
        public static void ValidateRegisteredFacts()
        {
            Facts facts = Game.Instance.facts;

            Dictionary<ulong, int> expectedReferences = new Dictionary<ulong, int>();

            //combing unique ids 
            foreach (var fact in GetAllFactsThroughReflection())
            {
                // Counted per fact, so the summary line compares this fact's registered ids with
                // its own id total.
                int registeredCount = 0;

                List<ulong> ids = fact.GetAllIDs();
                foreach (ulong sourceId in ids)
                {
                    if (expectedReferences.ContainsKey(sourceId))
                    {
                        expectedReferences[sourceId]++;
                    }
                    else
                    {
                        expectedReferences.Add(sourceId, 1);
                    }

                    if (SourceRegistered(sourceId))
                    {
                        registeredCount++;
                    }
                    else
                    {
                        Debug.Log($"Fact {fact.GetType()} has an unregistered id {sourceId}");
                    }
                }

                // A fact whose ids are all registered produces no summary line.
                if (registeredCount != ids.Count)
                {
                    Debug.Log($"Fact {fact.GetType()}: Has {registeredCount} ids that are registered out of a total {ids.Count}");
                }
            }

            Debug.Log("----------------------------------------");

            foreach (var keyValuePair in expectedReferences)
            {
                (ulong key, int expectedReferenceCount) = keyValuePair;

                // Ids with no registry entry were already reported in the first pass, so only
                // registered ids are compared.
                if (!facts.sourceObjects.ContainsKey(key)) continue;
                
                (IFactable source, int sourceReferenceCount) = facts.sourceObjects[key];

                if (expectedReferenceCount != sourceReferenceCount)
                {
                    Debug.Log($"Source {source.GetType()} has {sourceReferenceCount} references, but there are {expectedReferenceCount} entries with that id");
                }
            }
        }
        /// <summary>
        /// Like LogFactReferenceCount, but logs a message instead of throwing when the source is
        /// not registered.
        /// </summary>
        public static void LogSourceObjectReferenceCount(IFactable source)
        {
            Facts facts = Game.Instance.facts;

            if (!facts.sourceObjects.ContainsKey(source.id))
            {
                Debug.Log($"There was no key in sourceObjects for IFactable {source.GetType()}");
                return;
            }

            Debug.Log($"Source {source.GetType()} has {facts.sourceObjects[source.id].Item2} sourceObject references");
        }

        /// <summary>
        /// Snapshot of per-field id counts from the previous GetFactsOverview call. It starts
        /// empty, so the first call reports every count as a gain from 0.
        /// </summary>
        public static Dictionary<string, int> oldFactTally = new Dictionary<string, int>();
        /// <summary>
        /// Counts the ids held by each fact field and reports the change since the last call. For
        /// example, with 5 last time and 8 now, the line reads "name: 8 (+3)". An unchanged count
        /// shows no bracket, and a field missing from this call's tally but present before reads
        /// "name: 0 (-5)". The new tally then becomes the snapshot for the next call.
        /// </summary>
        public static string GetFactsOverview()
        {
            Dictionary<string, int> newFactTally = new Dictionary<string, int>();

            Type type = typeof(Facts);
            foreach (var memberInfo in type.GetMembers().OfType<FieldInfo>())
            {
                if (memberInfo.FieldType.IsValueType) continue;

                if (memberInfo.FieldType == typeof(string)) continue;

                if (memberInfo.GetValue(type) is not IBaseFact fact) continue;
                
                // Keyed by field name, which is unique within the class.
                newFactTally.Add(memberInfo.Name, fact.GetAllIDs().Count);
            }

            string results = "";
            
            foreach (var key in newFactTally.Keys)
            {
                int current = newFactTally[key];
                int old = 0;

                if (oldFactTally.ContainsKey(key))
                {
                    old = oldFactTally[key];
                }

                // The sign is worked out separately from the size of the change, so a zero
                // difference takes the branch without brackets.
                string symbol = current - old >= 0 ? "+" : "-";
                float difference = Mathf.Abs(current - old);

                if (difference > 0)
                {
                    results += $"\n{key}: {current} ({symbol}{difference})";
                }
                else
                {
                    results += $"\n{key}: {current}";
                }
            }

            // Fields counted last time but absent now, for example a fact field that has become
            // null.
            foreach (var key in oldFactTally.Keys.Except(newFactTally.Keys))
            {
                results += $"\n{key}: 0 (-{oldFactTally[key]})";
            }

            // Replaced only after both loops, because the second loop still reads the old
            // snapshot.
            oldFactTally = newFactTally;

            return results;
        }

        //Works for towns we're currently at.
        public static void GetCurrentTown()
        {
            Location location = Game.Instance.player.currentLocation;
            Town at = Game.Instance.world.GetTown(location.x, location.y);

            if (at != null)
            {
                LogAllFactsFor(at);
            }
        }

        /// <summary>
        /// Logs the facts held for the player's current location when there is one.
        /// </summary>
        public static void GetCurrentLocation()
        {
            Location currentLocation = Game.Instance.player.currentLocation;

            if(currentLocation != null)
            {
                LogAllFactsFor(currentLocation);
            }
        }

        /// <summary>
        /// Logs the facts for the NPC currently held by the game when there is one.
        /// </summary>
        public static void GetCurrentPerson()
        {
            Character person = Game.Instance.CurrentNPC;

            if(person != null)
            {
                LogAllFactsFor(person);
            }
        }

        /// <summary>
        /// Uses the same coordinate lookup as GetCurrentTown and logs the facts of that town's
        /// Mayor.
        /// </summary>
        public static void GetCurrentMayor()
        {
            Location currentLocation = Game.Instance.player.currentLocation;
            Town town = Game.Instance.world.GetTown(currentLocation.x, currentLocation.y);

            if(town != null)
            {
                LogAllFactsFor(town.Mayor);
            }
        }

        #region serialization
        /// <summary>
        /// Writes the row for this instance and returns its id. An object already in visitedObjects
        /// returns its stored id without writing again. Otherwise the row is handed to SaveRow
        /// before the fact fields are serialised.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            // Every fact writes its own row and stores that row's id here. A null fact field is
            // stored as 0.
            dataRow.birth = birth?.CreateDataRow() ?? 0;
            dataRow.gender = gender?.CreateDataRow() ?? 0;
            dataRow.firstName = firstName?.CreateDataRow() ?? 0;
            dataRow.familyName = familyName?.CreateDataRow() ?? 0;
            dataRow.job = job?.CreateDataRow() ?? 0;
            dataRow.wealth = wealth?.CreateDataRow() ?? 0;
            dataRow.personality = personality?.CreateDataRow() ?? 0;
            dataRow.raceType = raceType?.CreateDataRow() ?? 0;
            dataRow.handedness = handedness?.CreateDataRow() ?? 0;
            dataRow.wellbeing = wellbeing?.CreateDataRow() ?? 0;
            dataRow.hometown = hometown?.CreateDataRow() ?? 0;
            dataRow.secret = secret?.CreateDataRow() ?? 0;
            dataRow.interests = interests?.CreateDataRow() ?? 0;
            dataRow.jokes = jokes?.CreateDataRow() ?? 0;

            dataRow.equipmentManager = equipmentManager?.CreateDataRow() ?? 0;
            dataRow.adopted = adopted?.CreateDataRow() ?? 0;
            dataRow.deathData = deathData?.CreateDataRow() ?? 0;
            dataRow.captor = captor?.CreateDataRow() ?? 0;

            dataRow.infertile = infertile?.CreateDataRow() ?? 0;
            dataRow.menopause = menopause?.CreateDataRow() ?? 0;
            dataRow.favoriteFood = favoriteFood?.CreateDataRow() ?? 0;
            dataRow.interrogated = interrogated?.CreateDataRow() ?? 0;
            dataRow.taughtPlayerSkill = taughtPlayerSkill?.CreateDataRow() ?? 0;
            dataRow.timeForPlayer = timeForPlayer?.CreateDataRow() ?? 0;

            dataRow.familyOfOrigin = familyOfOrigin?.CreateDataRow() ?? 0;
            dataRow.familyImmediate = familyImmediate?.CreateDataRow() ?? 0;

            dataRow.household = household?.CreateDataRow() ?? 0;
            dataRow.outOfSyncFacts = outOfSyncFacts?.CreateDataRow() ?? 0;
            dataRow.simulatable = simulatable?.CreateDataRow() ?? 0;
            dataRow.factsLastUpdated = factsLastUpdated?.CreateDataRow() ?? 0;

            dataRow.children = children?.CreateDataRow() ?? 0;
            dataRow.parents = parents?.CreateDataRow() ?? 0;
            dataRow.tracks = tracks?.CreateDataRow() ?? 0;
            dataRow.buildings = buildings?.CreateDataRow() ?? 0;
            dataRow.locationInventory = locationInventory?.CreateDataRow() ?? 0;

            dataRow.owner = owner?.CreateDataRow() ?? 0;
            dataRow.jobOpenings = jobOpenings?.CreateDataRow() ?? 0;
            dataRow.shopInventory = shopInventory?.CreateDataRow() ?? 0;

            dataRow.merchant = merchant?.CreateDataRow() ?? 0;
            dataRow.mayor = mayor?.CreateDataRow() ?? 0;
            dataRow.innkeeper = innkeeper?.CreateDataRow() ?? 0;
            dataRow.townStillExists = townStillExists?.CreateDataRow() ?? 0;
            dataRow.tradeSourceBlock = tradeSourceBlock?.CreateDataRow() ?? 0;

            // The registry is saved as three parallel lists, so index i in each list describes the
            // same entry.
            dataRow.sourceObjectIds = new List<ulong>();
            dataRow.sourceObjectSourceIds = new List<ulong>();
            dataRow.sourceObjectReferences = new List<int>();

            if (sourceObjects != null)
            {
                // Iterates over a copy of the keys, so the loop does not enumerate the
                // dictionary's live key collection while sources write their own rows.
                foreach (ulong key in new List<ulong>(sourceObjects.Keys))
                {
                    dataRow.sourceObjectIds.Add(key);
                    // Each source is saved through its own CreateDataRow and referenced by row id,
                    // with 0 for a null source.
                    dataRow.sourceObjectSourceIds.Add(sourceObjects[key].Item1?.CreateDataRow() ?? 0);
                    dataRow.sourceObjectReferences.Add(sourceObjects[key].Item2);
                }
            }

            // The id assigned in the DataRow constructor is what other rows use to point at this
            // one.
            return dataRow.id;
        }

        /// <summary>
        /// Restores state from a loaded row. Because the fact fields are static, loading replaces
        /// the facts used by the whole game, not just this instance's. The registry is then rebuilt
        /// on this instance.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            // The row is expected to be this class's DataRow.
            DataRow dataRow = row as DataRow;

            // GetById results are cast with as, so a row of another type, or an id that does not
            // resolve, leaves the field null.
            birth = GameSaveSystem.GetById(dataRow.birth) as FactBirthdate<WorldDate>;
            gender = GameSaveSystem.GetById(dataRow.gender) as FactGender<GenderData>;
            firstName = GameSaveSystem.GetById(dataRow.firstName) as FactFirstName<string>;
            familyName = GameSaveSystem.GetById(dataRow.familyName) as FactFamilyName<string>;
            job = GameSaveSystem.GetById(dataRow.job) as FactJob;
            wealth = GameSaveSystem.GetById(dataRow.wealth) as FactWealth<Wealth>;
            personality = GameSaveSystem.GetById(dataRow.personality) as FactPersonality<Personality>;
            raceType = GameSaveSystem.GetById(dataRow.raceType) as FactGeneric<RaceType>;
            handedness = GameSaveSystem.GetById(dataRow.handedness) as FactHandedness<bool>;
            wellbeing = GameSaveSystem.GetById(dataRow.wellbeing) as FactWellbeing<float>;
            hometown = GameSaveSystem.GetById(dataRow.hometown) as FactHometown<Town>;
            secret = GameSaveSystem.GetById(dataRow.secret) as FactSecret<Secret>;
            interests = GameSaveSystem.GetById(dataRow.interests) as FactInterests<Interests>;
            jokes = GameSaveSystem.GetById(dataRow.jokes) as FactJokes<List<Joke>>;

            equipmentManager = GameSaveSystem.GetById(dataRow.equipmentManager) as FactEquipmentManager<EquipmentManager>;
            adopted = GameSaveSystem.GetById(dataRow.adopted) as FactGeneric<bool>;
            deathData = GameSaveSystem.GetById(dataRow.deathData) as FactGeneric<DeathData>;
            captor = GameSaveSystem.GetById(dataRow.captor) as FactGeneric<Lair>;

            infertile = GameSaveSystem.GetById(dataRow.infertile) as FactInfertile<bool>;
            menopause = GameSaveSystem.GetById(dataRow.menopause) as FactMenopause<int>;
            favoriteFood = GameSaveSystem.GetById(dataRow.favoriteFood) as FactGeneric<Recipe>;
            interrogated = GameSaveSystem.GetById(dataRow.interrogated) as FactGeneric<bool>;
            taughtPlayerSkill = GameSaveSystem.GetById(dataRow.taughtPlayerSkill) as FactGeneric<bool>;
            timeForPlayer = GameSaveSystem.GetById(dataRow.timeForPlayer) as FactGeneric<int>;

            familyOfOrigin = GameSaveSystem.GetById(dataRow.familyOfOrigin) as FactFamilyOfOrigin<Family>;
            familyImmediate = GameSaveSystem.GetById(dataRow.familyImmediate) as FactFamilyImmediate<Family>;

            household = GameSaveSystem.GetById(dataRow.household) as FactHousehold<Household>;
            outOfSyncFacts = GameSaveSystem.GetById(dataRow.outOfSyncFacts) as FactGenericList<OutOfSyncData>;
            simulatable = GameSaveSystem.GetById(dataRow.simulatable) as FactSimulatable<SimulatableObject>;
            factsLastUpdated = GameSaveSystem.GetById(dataRow.factsLastUpdated) as FactLastUpdated<WorldDate>;

            children = GameSaveSystem.GetById(dataRow.children) as FactChildren<Character>;
            parents = GameSaveSystem.GetById(dataRow.parents) as FactParents<Character>;
            tracks = GameSaveSystem.GetById(dataRow.tracks) as FactTracks<Tracks>;
            buildings = GameSaveSystem.GetById(dataRow.buildings) as FactBuildings<Building>;
            locationInventory = GameSaveSystem.GetById(dataRow.locationInventory) as FactLocationInventory<Inventory>;

            owner = GameSaveSystem.GetById(dataRow.owner) as FactOwner<Character>;
            jobOpenings = GameSaveSystem.GetById(dataRow.jobOpenings) as FactGenericList<JobOpening>;
            shopInventory = GameSaveSystem.GetById(dataRow.shopInventory) as FactShopInventory<Inventory>;

            merchant = GameSaveSystem.GetById(dataRow.merchant) as FactMerchant<Merchant>;
            mayor = GameSaveSystem.GetById(dataRow.mayor) as FactMayor<JobMayor>;
            innkeeper = GameSaveSystem.GetById(dataRow.innkeeper) as FactInnkeeper<JobInnkeeper>;
            townStillExists = GameSaveSystem.GetById(dataRow.townStillExists) as FactTownExists<bool>;
            tradeSourceBlock = GameSaveSystem.GetById(dataRow.tradeSourceBlock) as FactTradeSourceBlock<TradeSourceBlock>;

            // Replaces any registry already on this instance before the saved entries are added.
            sourceObjects = new Dictionary<ulong, (IFactable, int)>();

            // Rows saved without the registry lists leave it empty.
            if (dataRow.sourceObjectIds == null) return; //for legacy data that doesn't have these facts, we won't have many to populate.

            // The three lists are read by the same index, matching the order CreateDataRow wrote
            // them in.
            for (int i = 0; i < dataRow.sourceObjectIds.Count; i++)
            {
                ulong key = dataRow.sourceObjectIds[i];
                ulong sourceData = dataRow.sourceObjectSourceIds[i];
                int references = dataRow.sourceObjectReferences[i];

                // A source row that does not resolve to an IFactable stores a null source.
                // GetSource later logs such entries and returns null for them.
                IFactable sourceObject = GameSaveSystem.GetById(sourceData) as IFactable;

                sourceObjects.Add(key, (sourceObject, references));
            }
        }

        /// <summary>
        /// Maps each source id to the source object and the number of references to it. It is
        /// private, so reflection over the class never treats it as a fact.
        /// </summary>
        private Dictionary<ulong, (IFactable source, int references)> sourceObjects = new Dictionary<ulong, (IFactable, int)>();

        /// <summary>
        /// Serialised form of Facts. Apart from the registry lists, every field holds the row id of
        /// one fact, or 0 when that fact was null when saved.
        /// </summary>
        [Serializable]
        public class DataRow : BaseDataRow
        {
            public ulong birth;
            public ulong gender;
            public ulong firstName;
            public ulong familyName;
            public ulong stats;
            public ulong job;

            public ulong wealth;
            public ulong personality;
            public ulong raceType;
            public ulong handedness;
            public ulong wellbeing;

            public ulong hometown;
            public ulong secret;
            public ulong interests;
            public ulong jokes;

            public ulong equipmentManager;
            public ulong adopted;
            public ulong deathData;
            public ulong captor;

            public ulong infertile;
            public ulong menopause;
            public ulong favoriteFood;
            public ulong interrogated;
            public ulong taughtPlayerSkill;
            public ulong timeForPlayer;

            public ulong familyOfOrigin;
            public ulong familyImmediate;

            public ulong household;
            public ulong outOfSyncFacts;
            public ulong simulatable;
            public ulong factsLastUpdated;

            public ulong children;
            public ulong parents;
            public ulong tracks;
            public ulong buildings;
            public ulong locationInventory;

            public ulong owner;
            public ulong jobOpenings;
            public ulong shopInventory;

            public ulong merchant;
            public ulong mayor;
            public ulong innkeeper;
            public ulong townStillExists;
            public ulong tradeSourceBlock;

            /// <summary>
            /// Parallel lists holding the registry keys, the row ids of the source objects, and
            /// their reference counts.
            /// </summary>
            public List<ulong> sourceObjectIds;
            public List<ulong> sourceObjectSourceIds;
            public List<int> sourceObjectReferences;

            public DataRow()
            {
                // Each new row takes a fresh id from the save system and records its type name as
                // rowType.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Facts.DataRow).ToString();
            }

            /// <summary>
            /// Returns a blank Facts with an empty registry. FillReference is what sets its
            /// contents from the row.
            /// </summary>
            public override ISaveable Extract()
            {
                return new Facts();
            }
        }

        #endregion
        /// <summary>
        /// Shared generator, set back to null by ResetFactsData.
        /// </summary>
        public static System.Random random = null;
    }
}
