/*
 * Builds the game's startup load sequence and a runtime reload path for design data. Load adds
 * labelled steps to a LoadActionQueue in a fixed order: short delays, core system setup, caching
 * of raw design-data bytes, and then one loader per content type. Each loader reads JSON text or
 * template folders through ResourceLoader and passes every result to a static registry such as
 * Items, Spells or BattleManager. Many loaders catch and log a failure on one entry and continue,
 * so a bad file drops only that entry. ReloadData repeats a subset of the loaders directly,
 * without the queue. It disposes most registries before reloading them, then refreshes triggers
 * and raises the shared OnLoad event.
 */
using Archmage.ChunkyMageTower;
using Archmage.Combat;
using Archmage.DynamicDialogue;
using Archmage.ItemSystem;
using Archmage.TimelineSystem;
using Archmage.Services;
using Archmage.DataStructure;
using Archmage.BuffSystem;
using Archmage.Creatures;
using Archmage.GameEvaluates;
using Archmage.Legacy;
using Archmage.TypeConversion;
using Archmage.UI;
using Archmage.UnityEvaluates;
using DG.Tweening;
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.Combat.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Archmage.GameSaveSystems
{
    using Stats = Archmage.Combat.Stats;
    /// <summary>
    /// The class has no instance fields. An instance exists only so the queued lambdas and
    /// ReloadData can call the non-static loaders, and every loaded result goes into static
    /// registries elsewhere.
    /// </summary>
    public class DataLoader
    {
        /// <summary>
        /// Static, so subscribers stay attached across loads. It is raised once as the last queued
        /// step of Load and again at the end of every ReloadData call.
        /// </summary>
        public static event Action OnLoad;
        /// <summary>
        /// Only queues work here; no loader runs inside this method. Each Add pairs a step with the
        /// label shown for it. Instance steps close over the same output object, and static methods
        /// are passed directly. Steps are added in the order written, so moving a step changes what
        /// has already been registered when later steps run.
        /// </summary>
        public static DataLoader Load(LoadActionQueue queue)
        {
            // This instance is captured by every output.* lambda below and returned to the caller.
            var output = new DataLoader();
            
            //Starts off with a tiny delay
            queue.Add(() => Task.Delay(100), "Warming Up CPU");
            // The three delays (100, 400 and 200 ms) are separate queue steps, each with its own
            // label, and they do no loading work.
            queue.Add(() => Task.Delay(400), "Inspiring RAM");
            queue.Add(() => Task.Delay(200), "Checking Pixel Morale");

            //Initialize core systems.
            queue.Add(ResourceLoader.Initialize, "Initializing Resource Loader");
            // InitializeDOTween, TypeConverterManager.Initialize, LoadVECAs and
            // LoadSystemSetupFiles are queued before any content loader. System setup files
            // execute parsed startup actions, so they run after the evaluate setups that LoadVECAs
            // initializes.
            queue.Add(InitializeDOTween, "Initializing Animation Setup");
            queue.Add(TypeConverterManager.Initialize, "Initializing Type Converters");
            queue.Add(LoadVECAs, "Initializing VECAs");
            queue.Add(LoadSystemSetupFiles, "Loading system setup files");
            
            // Fills SaveDataPackResources.resourceLoadCache with the bytes of every DesignData
            // text asset before the content loaders below are queued to run.
            queue.Add(() => output.CacheResourceFiles(), "Caching resource files");
            
            queue.Add(() => output.LoadJobData(), "Loading Job Data files");
            queue.Add(() => output.LoadTimelineOptions(), "Loading Timeline files");
            queue.Add(() => output.LoadServiceTemplates(), "Loading Service Template files");
            queue.Add(() => output.LoadBuffOptions(), "Loading Buff files");
            queue.Add(() => output.LoadCreatureOptions(), "Loading Creature files");
            queue.Add(() => output.LoadLegacyActivityOptions(), "Loading Legacy Activity files");
            queue.Add(() => output.LoadGreatPersonLegacyOptions(), "Loading Great Person Legacy files");
            // LoadMageTowerOptions is static and returns void. It registers fixed names and paths
            // rather than reading data files, and ReloadData does not call it again.
            queue.Add(LoadMageTowerOptions, "Loading Mage Tower Options");
            queue.Add(() => output.LoadItemOptions(), "Loading Item files");
            queue.Add(() => output.LoadNewItemOptions(), "Loading New Item files");
            queue.Add(() => output.LoadWeaponOptions(), "Loading Weapon files");
            queue.Add(() => output.LoadArmorOptions(), "Loading Armor files");
            queue.Add(() => output.LoadAPData(), "Loading AP data");
            queue.Add(() => output.LoadAraData(), "Loading Ara data");
            queue.Add(() => output.LoadEnemyAbilityTemplates(), "Loading Enemy Ability files");
            queue.Add(() => output.LoadBattleBuffOptions(), "Loading Battle Buff files");
            queue.Add(() => output.LoadBattleObjectOptions(), "Loading BattleObject files");
            queue.Add(() => output.LoadBattleLayouts(), "Loading Battle Layouts");
            queue.Add(() => output.LoadBattleTerrains(), "Loading Battle Terrains");
            queue.Add(() => output.LoadBattleFamilies(), "Loading Battle Families");
            queue.Add(() => output.LoadBattleDifficulties(), "Loading Battle Difficulties");
            queue.Add(() => output.LoadBattleArchetypes(), "Loading Battle Archetypes");
            queue.Add(() => output.LoadBattleObstacleArchetypes(), "Loading Obstale Archetypes");
            queue.Add(() => output.LoadSpellOptions(), "Loading Spell files");
            queue.Add(() => output.LoadMagicProgressionConfig(), "Loading Magic Progression Configuration");
            // Steam and application settings initialize after all spell and magic-progression data
            // is queued, and before combat templates and stats.
            queue.Add(SteamManager.Initialize, "Initializing Steam API");
            queue.Add(() => ApplicationMaster.Instance.InitializeSettings(), "Initializing Application Settings");
            
            // Passed as method groups rather than lambdas; both are instance methods bound to
            // output.
            queue.Add(output.LoadBattleTemplates, "Loading Combat Templates");
            queue.Add(output.LoadStatData, "Loading Stat data");
            
            //Quest system
            queue.Add(() => QuestSystem.GetQuestTemplatesFromJSON(false), "Preloading all the quests");
            
            //Encounter stuffs
            queue.Add(RandomEncounters.Init,"Preloading all the encounters");
            
            //NPC Conversation stuffs
            queue.Add(Brain.LoadNPCResponses, "Preloading NPC response data");
            queue.Add(Brain.LoadTimelineResponses, "Preloading NPC timeline data");
            queue.Add(SystemConversation.LoadPlayerPrompts, "Preloading Player prompts data");
            queue.Add(SubjectNounOptions.LoadQuestionAndAnswerExcelData, "Preloading NPC Subject Q&A");
            queue.Add(Trait.LoadExcelData, "Preloading Trait Data");
            queue.Add(DynamicDialogueEngine.LoadData, "Preloading NPC Reactions");
            queue.Add(() =>
            {
                TextGen.LoadTextGen();
            }, "Preloading TextGen Design Data");

            // Trigger post-loading setup.
            queue.Add(() => output.PostLoadingSetup(), "Running Logic After Data Loading");

            // Raises OnLoad as its own step after PostLoadingSetup. The null-conditional call
            // means no subscribers is not an error.
            queue.Add(() =>
            {
                OnLoad?.Invoke();
            }, "Running Logic After Data Loading");

            return output;
        }

        /// <summary>
        /// Contains no await, so it runs synchronously and returns an already completed Task.
        /// </summary>
        static async Task InitializeDOTween()
        {
            // Pre-sizes DOTween's pools to 400 tweeners and 400 sequences.
            DOTween.SetTweensCapacity(400, 400);
            // Tweens created without an explicit update type will now advance in the
            // fixed-timestep update, not the per-frame one.
            DOTween.defaultUpdateType = UpdateType.Fixed;
        }

        /// <summary>
        /// Runs the six evaluate and battle setup initializers in this order. ReloadData calls this
        /// again after disposing the event, value-function and action managers.
        /// </summary>
        static async Task LoadVECAs()
        {
            CoreEvaluateSetup.Initialize();
            GameEvaluateSetup.Initialize();
            UnityEvaluateSetup.Initialize();
            UIEvaluateSetup.Initialize();
            BattleSetup.Initialize();
            BattleUIEvaluates.Initialize();
        }

        /// <summary>
        /// Each file can contribute two independent arrays, triggers and startupActions. A file's
        /// triggers are loaded before its startup actions execute, and files are handled one at a
        /// time in the order returned.
        /// </summary>
        static async Task LoadSystemSetupFiles()
        {
            // The second argument is true here, which differs from the other directory listings in
            // this class.
            var triggerFiles = ResourceLoader.GetDirectoryFileNames("Data/SystemSetup", true);
            foreach (var file in triggerFiles)
            {
                // The null-forgiving operator only silences the compiler. If GetJObject returns
                // null, the indexer on the next line throws.
                var jobject = ResourceLoader.GetJObject(file)!;
                
                // A missing "triggers" key yields an empty list, so a file without triggers is
                // accepted.
                var triggerObjs = jobject["triggers"]?.ToObject<List<JObject>>() ?? new List<JObject>();
                foreach (var triggerObj in triggerObjs)
                {
                    TriggerManager.LoadJObject(triggerObj);
                }

                // A missing "startupActions" key likewise yields an empty list.
                var startupActions = jobject["startupActions"]?.ToObject<List<JObject>>() ?? new List<JObject>();
                foreach (var startupActionObj in startupActions)
                {
                    // The as-cast yields null for anything that is not an ActionEvaluate, and such
                    // entries are skipped without logging. Each real action is awaited before the
                    // next one starts, under a Context labelled "StartupActions" with a null first
                    // argument.
                    var action = EvaluateParser.ParseEval(startupActionObj) as ActionEvaluate;
                    if (action != null)
                        await action.Execute(new Context(null, "StartupActions"));
                }
            }
        }

        /// <summary>
        /// Not called by ReloadData, so the cache keeps whatever this startup pass stored.
        /// </summary>
        async Task CacheResourceFiles()
        {
            // Loads every TextAsset under the Resources path Data/DesignData in one call.
            var allTextAssets = Resources.LoadAll<TextAsset>("Data/DesignData");
            for (var i = 0; i < allTextAssets.Length; i++)
            {
                var asset = allTextAssets[i];
                // Keyed by asset name alone. Two assets with the same name overwrite each other,
                // and the one loaded last wins.
                Defiance.SaveSystem.SaveDataPackResources.resourceLoadCache[asset.name] = asset.bytes;
                // The asset is unloaded right after its bytes are stored, so the cache entry is
                // what remains in use.
                Resources.UnloadAsset(asset);
            }
        }

        /// <summary>
        /// Job JSON files go through LoadOfType, so a malformed file is logged and skipped.
        /// </summary>
        async Task LoadJobData()
        {
            await LoadOfType<JobDesignData>("Data/Jobs", JobDataCache.SetData);
        }

        /// <summary>
        /// Every subdirectory of the prefix is one service template built from that path. A
        /// constructor exception is logged with Medium severity and the loop moves on.
        /// </summary>
        async Task LoadServiceTemplates()
        {
            const string prefix = "Data/ServiceTemplates";
            
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            var directories = ResourceLoader.GetSubdirectories(prefix);
            foreach (var d in directories)
            {
                try
                {
                    ServiceManager.AddServiceTemplate(new ServiceTemplate(d));
                }
                catch (System.Exception e)
                {
                    Defiance.DLogger.Error($"Failed to load {d}. Error: {e}", Defiance.ErrorSeverity.Medium);
                }
            }
        }

        /// <summary>
        /// Uses no try/catch. An invalid JSON file throws out of the loop, and later timeline files
        /// in the list are not added.
        /// </summary>
        async Task LoadTimelineOptions()
        {
            var files = ResourceLoader.GetDirectoryFileContents("Data/Timelines");

            for (int i = 0, count = files.Count; i < count; i++)
            {
                var scenarioTemplate = JsonUtility.FromJson<Timeline>(files[i]);
                Timelines.AddTimelineOption(scenarioTemplate);
            }
        }

        /// <summary>
        /// Reads two directories in sequence. Disabled creature templates are skipped with no log,
        /// while disabled prefix templates are skipped with an error entry.
        /// </summary>
        async Task LoadCreatureOptions()
        {
            var files = ResourceLoader.GetDirectoryFileContents("Data/CreatureTemplates");

            for (int i = 0, count = files.Count; i < count; i++)
            {
                var template = JsonUtility.FromJson<CreatureTemplate>(files[i]);

                // Reading Enabled on the parsed template throws if FromJson returned null.
                if (!template.Enabled)
                    continue;
                
                Archmage.Creatures.Creatures.AddCreatureTemplate(template);
            }

            // Reuses the files variable for the second directory; the first list is no longer
            // needed.
            files = ResourceLoader.GetDirectoryFileContents("Data/CreaturePrefixTemplates");

            for (int i = 0, count = files.Count; i < count; i++)
            {
                CreaturePrefixTemplate template = JsonUtility.FromJson<CreaturePrefixTemplate>(files[i]);
                // Only enabled prefix templates are registered. Each disabled one produces an
                // error with code 913 naming the template.
                if (template.Enabled)
                    Archmage.Creatures.Creatures.AddCreaturePrefixTemplate(template);
                else
                    Defiance.DLogger.Error(913,$"Creature {template.Name} not added; it is not enabled.", Defiance.ErrorSeverity.Medium);
            }
        }

        /// <summary>
        /// No try/catch, so a failing file stops the rest of this directory.
        /// </summary>
        async Task LoadLegacyActivityOptions()
        {
            var files = ResourceLoader.GetDirectoryFileContents("Data/LegacyActivityTemplates");

            for (int i = 0, count = files.Count; i < count; i++)
            {
                var template = JsonUtility.FromJson<LegacyActivityTemplate>(files[i]);
                LegacyActivityManager.AddLegacyActivityTemplate(template);
            }
        }

        /// <summary>
        /// Adds every template first and then sorts once, so the final order comes from the sort,
        /// not from file order.
        /// </summary>
        async Task LoadGreatPersonLegacyOptions()
        {
            var files = ResourceLoader.GetDirectoryFileContents("Data/GreatPersonLegacyTemplates");

            for (int i = 0, count = files.Count; i < count; i++)
            {
                var template = JsonUtility.FromJson<GreatPersonLegacyTemplate>(files[i]);
                GreatPersonLegacyManager.AddGreatPersonLegacyTemplate(template);
            }
            // Runs after the loop on both the startup and reload paths, since ReloadData calls
            // this same method.
            GreatPersonLegacyManager.SortGreatPersonLegacyTemplates();
        }

        /// <summary>
        /// No try/catch here either; one bad battle template file ends this step.
        /// </summary>
        async Task LoadBattleTemplates()
        {
            var files = ResourceLoader.GetDirectoryFileContents("Data/BattleTemplates");

            for (int i = 0, count = files.Count; i < count; i++)
            {
                var template = JsonUtility.FromJson<NewBattleTemplate>(files[i]);
                BattleManager.AddBattleTemplate(template);
            }
        }

        /// <summary>
        /// Registers one new instance of each stat class in a fixed order. ReloadData calls
        /// Stats.DisposeTemplates before calling this again.
        /// </summary>
        async Task LoadStatData()
        {
            Stats.Register(new StealthStat());
            Stats.Register(new WeaponsStat());
            Stats.Register(new BladedWeaponStat());
            Stats.Register(new BluntWeaponStat());
            Stats.Register(new RangedWeaponStat());
            Stats.Register(new PerceptionStat());
            Stats.Register(new PersuasionStat());
            Stats.Register(new AthleticsStat());
            Stats.Register(new StrengthStat());
            Stats.Register(new ScholarshipStat());
            Stats.Register(new CraftStat());
            Stats.Register(new EnchantingStat());
            Stats.Register(new HandleAnimalStat());
            Stats.Register(new PerformStat());
            Stats.Register(new SurvivalStat());
            Stats.Register(new CreativityStat());
            Stats.Register(new LuckStat());
            Stats.Register(new JumpStat());
            Stats.Register(new ClimbStat());
            Stats.Register(new RunStat());
            Stats.Register(new DetectTrapStat());
            Stats.Register(new MovementSpeedStat());
            Stats.Register(new HuntingStat());
            Stats.Register(new FishingStat());
            Stats.Register(new DodgeStat());
            Stats.Register(new CookingStat());
            Stats.Register(new CraftPotionStat());
            Stats.Register(new CraftAlcoholStat());
            Stats.Register(new CraftWeaponStat());
            Stats.Register(new CraftArmorStat());
            Stats.Register(new CraftJewelryStat());
            Stats.Register(new CraftTailoringStat());
            Stats.Register(new MerchantStat());
            Stats.Register(new MedicineStat());
            Stats.Register(new LeadershipStat());
            Stats.Register(new LoreGoblinStat());
            Stats.Register(new LoreSkeletonStat());
            Stats.Register(new LoreSpiderStat());
            Stats.Register(new LoreWolfStat());
            Stats.Register(new LoreBanditStat());
            Stats.Register(new LoreEttinStat());
            Stats.Register(new LoreScorpionStat());
            Stats.Register(new LoreCrocodonStat());
            Stats.Register(new LoreSlimeStat());
            Stats.Register(new LoreBoarStat());
            Stats.Register(new LoreGargoyleStat());
            Stats.Register(new LoreHawkStat());
            Stats.Register(new MaxHPStat());
            Stats.Register(new ResistancePoisonStat());
            Stats.Register(new ResistanceBleedStat());
            Stats.Register(new ResistanceFearStat());
            Stats.Register(new ResistanceAlcoholStat());
            Stats.Register(new ResistanceHeatStat());
            Stats.Register(new ResistanceColdStat());
            Stats.Register(new BloodAlcoholStat());
            Stats.Register(new StressStat());
            Stats.Register(new AttireStat());
            Stats.Register(new FirstImpressionStat());
            Stats.Register(new GrindingStat());
            Stats.Register(new CastStaminaStat());
            Stats.Register(new AddictionFoodStat());
            Stats.Register(new AddictionAlcoholStat());
            Stats.Register(new FertilityStat());
            Stats.Register(new AccuracyStat());
            Stats.Register(new DamageStat());
            Stats.Register(new CritChanceStat());
            Stats.Register(new CritDamageStat());
            Stats.Register(new MaximumProtectionStat());
            Stats.Register(new HealingFromSleepStat());
            Stats.Register(new RelationshipGainsPercentStat());
            Stats.Register(new WellbeingGainsStat());
            Stats.Register(new BattleStartAPStat());
            Stats.Register(new PrestigeStat());
            Stats.Register(new FireStat());
            Stats.Register(new FireXPGainStat());
            Stats.Register(new IceStat());
            Stats.Register(new IceXPGainStat());
            Stats.Register(new StormStat());
            Stats.Register(new StormXPGainStat());
            Stats.Register(new EarthStat());
            Stats.Register(new EarthXPGainStat());
            Stats.Register(new ArcaneStat());
            Stats.Register(new ArcaneXPGainStat());
            Stats.Register(new StartingAP());
            Stats.Register(new MaxAP());
            Stats.Register(new MaxBonusAP());
            Stats.Register(new BonusAP());
            Stats.Register(new APIncrease());
            Stats.Register(new PenaltyAP());
            Stats.Register(new StartingAra());
            Stats.Register(new MaxAra());
            Stats.Register(new AraIncrease());
            Stats.Register(new MaxAraGain());
            Stats.Register(new PenaltyAra());
            Stats.Register(new ArcaneResistance());
            Stats.Register(new FireResistance());
            Stats.Register(new EarthResistance());
            Stats.Register(new IceResistance());
            Stats.Register(new StormResistance());
            Stats.Register(new PhysicalResistance());
            Stats.Register(new CelestialResistance());
            Stats.Register(new ArcaneImmunity());
            Stats.Register(new FireImmunity());
            Stats.Register(new EarthImmunity());
            Stats.Register(new IceImmunity());
            Stats.Register(new StormImmunity());
            Stats.Register(new PhysicalImmunity());
            Stats.Register(new CelestialImmunity());
            Stats.Register(new LifetimeInMinutesStat());
            Stats.Register(new InventorySlotsStat());
        }

        /// <summary>
        /// Registers two location backgrounds, one grid type and thirteen room types by name and
        /// resource path. Nothing here reads data files.
        /// </summary>
        public static void LoadMageTowerOptions()
        {
            // Each call pairs a key with a resource path under ChunkyTower.
            MageTowers.AddLocationBackgrounds("GreenHills", "ChunkyTower/LocationBackgrounds/GreenHills");
            MageTowers.AddLocationBackgrounds("GreenHillsDark", "ChunkyTower/LocationBackgrounds/GreenHillsDark");
            
            MageTowers.AddGridType("RoomGrower", "ChunkyTower/RoomGrower");
            
            MageTowers.AddRoomType("RoomEmpty", "ChunkyTower/PlacableRooms/RoomEmpty");
            MageTowers.AddRoomType("RoomBed", "ChunkyTower/PlacableRooms/RoomBed");
            MageTowers.AddRoomType("RoomStudy", "ChunkyTower/PlacableRooms/RoomStudy");
            MageTowers.AddRoomType("RoomLibrary", "ChunkyTower/PlacableRooms/RoomLibrary");
            MageTowers.AddRoomType("RoomBlastChamber", "ChunkyTower/PlacableRooms/RoomBlastChamber");
            MageTowers.AddRoomType("RoomDining", "ChunkyTower/PlacableRooms/RoomDining");
            MageTowers.AddRoomType("RoomGallery", "ChunkyTower/PlacableRooms/RoomGallery");
            MageTowers.AddRoomType("RoomWineCellar", "ChunkyTower/PlacableRooms/RoomWineCellar");
            MageTowers.AddRoomType("RoomStorage", "ChunkyTower/PlacableRooms/RoomStorage");
            MageTowers.AddRoomType("RoomStable", "ChunkyTower/PlacableRooms/RoomStable");
            MageTowers.AddRoomType("RoomPortalChamber", "ChunkyTower/PlacableRooms/RoomPortalChamber");
            MageTowers.AddRoomType("RoomGames", "ChunkyTower/PlacableRooms/RoomGames");
            MageTowers.AddRoomType("RoomMusic", "ChunkyTower/PlacableRooms/RoomMusic");
        }

        /// <summary>
        /// Item templates load before item spawn packs; each step is awaited in turn.
        /// </summary>
        async Task LoadItemOptions()
        {
            await LoadOfType<ItemTemplate>("Data/ItemTemplates", Items.AddItemTemplate);

            await LoadOfType<ItemSpawnPackSet>("Data/ItemSpawnPacks", Items.AddSpawnPack);
        }

        /// <summary>
        /// Same pattern as the service loader, but failures go to Unity's error log instead of
        /// DLogger.
        /// </summary>
        async Task LoadBattleBuffOptions()
        {
            const string prefix = "Data/Battle/Buffs";
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            var directories = ResourceLoader.GetSubdirectories(prefix);
            foreach (var d in directories)
            {
                try
                {
                    BattleBuffManager.AddBattleBuffTemplate(new Archmage.Combat.BuffTemplate(d));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError($"Failed to load {d}. Error: {e}");
                }
            }
        }
        
        /// <summary>
        /// Walks two directory levels. It lists the folders directly under path, then collects the
        /// subdirectories of each one, and builds a template only from those second-level entries.
        /// With path/A/X and path/A/Y, templates are built for A/X and A/Y, but not for A. T is
        /// created through reflection with the entry string as its only constructor argument.
        /// </summary>
        async Task LoadAssetsWithSubfolders<T>(string path, Action<T> addTemplate) where T : TemplateWithEvaluatesAndTriggers
        {
            UnityEngine.Debug.Log($"Attempting to deserialize {path}");

            // False is passed here, while the per-folder call below uses the method's default for
            // that parameter.
            var directories = ResourceLoader.GetSubdirectories(path, false);
            var files = new List<string>();
            
            // All second-level entries are gathered first, so construction starts only after the
            // whole listing is complete.
            foreach (var dir in directories)
                files.AddRange(ResourceLoader.GetSubdirectories(dir));

            foreach (var f in files)
            {
                try
                {
                    // If T has no constructor taking one string, Activator.CreateInstance throws
                    // MissingMethodException. An exception inside the constructor arrives wrapped
                    // in TargetInvocationException. The catch below logs and skips both.
                    var template = (T)Activator.CreateInstance(typeof(T), f);
                    addTemplate(template);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError($"Failed to load {f}. Error: {e}");
                }
            }
        }
        
        /// <summary>
        /// Battle objects use the two-level folder layout handled by LoadAssetsWithSubfolders.
        /// </summary>
        async Task LoadBattleObjectOptions()
        {
            await LoadAssetsWithSubfolders<BattleObjectTemplate>("Data/Battle/BattleObjects", Archmage.Combat.BattleObjectManager.AddTemplate);
        }

        /// <summary>
        /// Buff templates use the same two-level layout, registered through Buffs.AddBuffTemplate.
        /// </summary>
        async Task LoadBuffOptions()
        {
            await LoadAssetsWithSubfolders<Archmage.BuffSystem.BuffTemplate>("Data/BuffTemplates", Buffs.AddBuffTemplate);
        }

        /// <summary>
        /// One spell template per subdirectory; failures are logged through DLogger and skipped.
        /// </summary>
        async Task LoadSpellOptions()
        {
            const string prefix = "Data/Battle/Spells";
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            var directories = ResourceLoader.GetSubdirectories(prefix);
            foreach (var d in directories)
            {
                try
                {
                    Spells.AddSpellTemplate(new SpellTemplate(d));
                }
                catch (Exception e)
                {
                    Defiance.DLogger.Error($"Failed to load {d}. Error: {e}");
                }
            }
        }

        /// <summary>
        /// Reads from the ItemTemplatesOld folder and registers through AddNewItemTemplate.
        /// </summary>
        async Task LoadNewItemOptions()
        {
            const string prefix = "Data/ItemTemplatesOld";
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            var directories = ResourceLoader.GetSubdirectories(prefix);
            foreach (var d in directories)
            {
                try
                {
                    Items.AddNewItemTemplate(new NewItemTemplate(d));
                }
                catch (Exception e)
                {
                    Defiance.DLogger.Error($"Failed to load {d}. Error: {e}");
                }
            }
        }

        /// <summary>
        /// One enemy ability template per subdirectory; a constructor failure skips only that
        /// entry.
        /// </summary>
        async Task LoadEnemyAbilityTemplates()
        {
            const string prefix = "Data/Battle/Abilities";
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            var directories = ResourceLoader.GetSubdirectories(prefix);
            foreach (var d in directories)
            {
                try
                {
                    EnemyAbilityManager.AddEnemyAbilityTemplate(new EnemyAbilityTemplate(d));
                }
                catch (Exception e)
                {
                    Defiance.DLogger.Error($"Failed to load {d}. Error: {e}");
                }
            }
        }

        /// <summary>
        /// Lists subdirectories with false as the second argument, matching the armor loader.
        /// </summary>
        async Task LoadWeaponOptions()
        {
            const string prefix = "Data/ItemTemplates/WeaponTemplates";
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            // Each listed entry is passed to the WeaponTemplate constructor.
            var directories = ResourceLoader.GetSubdirectories(prefix, false);
            foreach (var d in directories)
            {
                try
                {
                    Weapons.AddWeaponTemplate(new WeaponTemplate(d));
                }
                catch (Exception e)
                {
                    Defiance.DLogger.Error($"Failed to load {d}. Error: {e}");
                }
            }
        }

        /// <summary>
        /// Same shape as the weapon loader, for armor templates under ItemTemplates.
        /// </summary>
        async Task LoadArmorOptions()
        {
            const string prefix = "Data/ItemTemplates/ArmorTemplates";
            UnityEngine.Debug.Log($"Attempting to deserialize {prefix}");

            var directories = ResourceLoader.GetSubdirectories(prefix, false);
            foreach (var d in directories)
            {
                try
                {
                    Armors.AddArmorTemplate(new ArmorTemplate(d));
                }
                catch (Exception e)
                {
                    Defiance.DLogger.Error($"Failed to load {d}. Error: {e}");
                }
            }
        }

        /// <summary>
        /// The six BattleMaster loaders below each parse one JSON type per file through LoadOfType
        /// and hand it to that type's registry.
        /// </summary>
        async Task LoadBattleLayouts()
        {
            await LoadOfType<BattleLayoutTemplate>("Data/Battle/BattleMaster/Layouts", BattleLayouts.AddTemplate);
        }
        
        async Task LoadBattleTerrains()
        {
            await LoadOfType<BattleTerrainTemplate>("Data/Battle/BattleMaster/Terrains", BattleTerrains.AddTemplate);
        }
        
        async Task LoadBattleFamilies()
        {
            await LoadOfType<BattleFamilyTemplate>("Data/Battle/BattleMaster/Families", BattleFamilies.AddTemplate);
        }
        
        async Task LoadBattleArchetypes()
        {
            await LoadOfType<BattleUnitArchetype>("Data/Battle/BattleMaster/Unit Archetypes", BattleArchetypes.AddTemplate);
        }
        
        async Task LoadBattleObstacleArchetypes()
        {
            await LoadOfType<BattleObstacleArchetype>("Data/Battle/BattleMaster/Obstacle Archetypes", BattleObstacleArchetypes.AddTemplate);
        }

        async Task LoadBattleDifficulties()
        {
            await LoadOfType<BattleDifficulty>("Data/Battle/BattleMaster/Difficulties", BattleDifficulties.AddTemplate);
        }

        /// <summary>
        /// MagicProgressionConfig.LoadConfig is called once per file found in
        /// Data/MagicProgression.
        /// </summary>
        async Task LoadMagicProgressionConfig()
        {
            await LoadOfType<MagicProgressionConfig>("Data/MagicProgression", MagicProgressionConfig.LoadConfig);
        }
        /// <summary>
        /// AP and Ara data each come from one fixed file and go through LoadSingleFile, which has
        /// no error handling.
        /// </summary>
        async Task LoadAPData()
        {
            await LoadSingleFile<APData>("Data/Battle/Misc/ap", APData.Init);
        }
        async Task LoadAraData()
        {
            await LoadSingleFile<AraData>("Data/Battle/Misc/ara", AraData.Init);
        }

        /// <summary>
        /// Shared loader for directories of plain JSON. Each file is parsed with JsonUtility into T
        /// and passed to adder. A failure in parsing or in adder is caught per file and logged with
        /// the directory, the exception and the raw JSON, and the loop continues.
        /// </summary>
        async Task LoadOfType<T>(string path, Action<T> adder)
        {
            Debug.Log($"Attempting to deserialize {path}");

            // Failures here, before the loop, are not caught.
            var jsons = ResourceLoader.GetDirectoryFileContents(path);
            for (int i = 0, count = jsons.Count; i < count; i++)
            {
                string json = jsons[i];
                // The try covers both parsing and adder, so a registry exception on one item does
                // not stop the others.
                try
                {
                    var item = JsonUtility.FromJson<T>(json);
                    adder(item);
                }
                catch (Exception ex)
                {
                    Defiance.DLogger.Error($"Unable to load file from directory {path}. Error: {ex}. Json: {json}", Defiance.ProcessTag.Loading);
                }
            }
        }

        /// <summary>
        /// Reads one file and passes the parsed value to adder. Any exception propagates through
        /// the returned Task to whoever awaits it.
        /// </summary>
        async Task LoadSingleFile<T>(string path, Action<T> adder)
        {
            // The path has no extension, unlike a file system path; ResourceLoader resolves it.
            var json = ResourceLoader.GetFileContents(path);
            
            var item = JsonUtility.FromJson<T>(json);
            adder(item);
        }

        /// <summary>
        /// Queued as the step before OnLoad is raised; its body is empty.
        /// </summary>
        async Task PostLoadingSetup()
        {
        }

        /// <summary>
        /// Rebuilds most design data at runtime without the queue, awaiting each step in turn. Core
        /// managers are disposed and reinitialized first. Then each content group is disposed,
        /// loaded, and for most groups refreshed. It does not repeat resource caching, mage tower
        /// options, Steam, settings, quests, encounters or the dialogue and trait data.
        /// </summary>
        public static async Task ReloadData()
        {
            Debug.Log($"Reloading data...");

            // ResourceLoader.Initialize is called again before anything is read.
            ResourceLoader.Initialize();
            
            // Type converters are disposed and initialized in that order.
            TypeConverterManager.Dispose();
            TypeConverterManager.Initialize();

            // These three managers are disposed before LoadVECAs runs the evaluate setups again.
            EventManager.Dispose();
            ValueFunctionManager.Dispose();
            ActionManager.Dispose();

            // LoadVECAs completes before triggers are disposed and the system setup files are read
            // again, so startup actions run against the re-initialized evaluates.
            await LoadVECAs();
            // Triggers are cleared right before the setup files that define them are loaded again.
            TriggerManager.DisposeAvailableTriggers();
            await LoadSystemSetupFiles();
            // Timelines are disposed here, though LoadTimelineOptions runs much later in this
            // method.
            Timelines.Dispose();
            
            // A fresh instance is enough, since the class holds no state.
            DataLoader loader = new DataLoader();
            
            Debug.Log($"Reloading Job Data...");
            // Each group disposes its registry before its load, and any refresh runs only after
            // that load has been awaited.
            JobDataCache.DisposeTemplates();
            await loader.LoadJobData();
            JobDataCache.RefreshAllTemplates();
            Debug.Log($"Reloaded Job Data!");
            
            Debug.Log($"Reloading Service Data...");
            ServiceManager.DisposeTemplates();
            await loader.LoadServiceTemplates();
            Debug.Log($"Reloaded Service Data!");
            
            Debug.Log($"Reloading Item Data...");
            // Both item loaders run before ReHookUp, so it runs with old-format and current item
            // templates both registered.
            Items.DisposeData();
            await loader.LoadItemOptions();
            await loader.LoadNewItemOptions();
            // Runs once for both item sources instead of once per loader.
            Items.ReHookUp();
            Debug.Log($"Reloaded Item Data!");
            
            Debug.Log($"Reloading Buff Data...");
            Buffs.DisposeTemplates();
            await loader.LoadBuffOptions();
            Buffs.RefreshAllTemplates();
            Debug.Log($"Reloaded Buff Data!");
            
            Debug.Log($"Reloading Creature Data...");
            Archmage.Creatures.Creatures.DisposeTemplates();
            await loader.LoadCreatureOptions();
            Archmage.Creatures.Creatures.RefreshAllTemplates();
            Debug.Log($"Reloaded Creature Data!");
            
            Debug.Log($"Reloading LegacyActivityManager Data...");
            LegacyActivityManager.DisposeTemplates();
            await loader.LoadLegacyActivityOptions();
            LegacyActivityManager.RefreshAllTemplates();
            Debug.Log($"Reloaded LegacyActivityManager Data!");
            
            Debug.Log($"Reloading GreatPersonLegacyManager Data...");
            GreatPersonLegacyManager.DisposeTemplates();
            await loader.LoadGreatPersonLegacyOptions();
            Debug.Log($"Reloaded GreatPersonLegacyManager Data!");
            
            Debug.Log($"Reloading CombatTemplate Data...");
            BattleManager.DisposeTemplates();
            await loader.LoadBattleTemplates();
            Debug.Log($"Reloaded CombatTemplate Data!");
            
            Debug.Log($"Reloading Stat Data...");
            // Clears registered stats before LoadStatData registers a new instance of each again.
            Stats.DisposeTemplates();
            await loader.LoadStatData();
            Debug.Log($"Reloaded StatData Data!");
            
            Debug.Log($"Reloading Timeline Data...");
            // No dispose call directly precedes this load; Timelines.Dispose already ran near the
            // top of this method.
            await loader.LoadTimelineOptions();
            Debug.Log($"Reloaded Timeline Data!");
            
            Debug.Log($"Reloading AP Data...");
            // AP and Ara data are re-read with no dispose call beforehand; their Init methods
            // receive the new values.
            await loader.LoadAPData();
            Debug.Log($"Reloaded AP Data!");
            
            Debug.Log($"Reloading Ara Data...");
            await loader.LoadAraData();
            Debug.Log($"Reloaded Ara Data!");
            
            Debug.Log($"Reloading Enemy Ability Data...");
            EnemyAbilityManager.DisposeTemplates();
            await loader.LoadEnemyAbilityTemplates();
            Debug.Log($"Reloaded Enemy Ability Data!");
            
            Debug.Log($"Reloading Combat Buff Data...");
            BattleBuffManager.DisposeTemplates();
            await loader.LoadBattleBuffOptions();
            // Battle buffs, battle objects, spells, weapons and armor have refresh methods that
            // return a Task and are awaited. The other refreshes are called without await.
            await BattleBuffManager.RefreshAllTemplates();
            Debug.Log($"Reloaded Combat Buff Data!");
            
            Debug.Log($"Reloading BattleObject Data...");
            Archmage.Combat.BattleObjectManager.DisposeTemplates();
            await loader.LoadBattleObjectOptions();
            await Archmage.Combat.BattleObjectManager.RefreshAllTemplates();
            Debug.Log($"Reloaded BattleObject Data!");
            
            Debug.Log($"Reloading Battle Layouts...");
            BattleLayouts.DisposeTemplates();
            await loader.LoadBattleLayouts();
            BattleLayouts.RefreshAllTemplates();
            Debug.Log($"Reloaded Battle Layouts!");
            
            Debug.Log($"Reloading Battle Terrains...");
            BattleTerrains.DisposeTemplates();
            await loader.LoadBattleTerrains();
            BattleTerrains.RefreshAllTemplates();
            Debug.Log($"Reloaded Battle Terrains!");
            
            Debug.Log($"Reloading Battle Terrains...");
            BattleFamilies.DisposeTemplates();
            await loader.LoadBattleFamilies();
            BattleFamilies.RefreshAllTemplates();
            Debug.Log($"Reloaded Battle Families!");
            
            Debug.Log($"Reloading Battle Archetypes...");
            BattleArchetypes.DisposeTemplates();
            await loader.LoadBattleArchetypes();
            Debug.Log($"Reloaded Battle Archetypes!");
            
            Debug.Log($"Reloading Obstacle Archetypes...");
            BattleObstacleArchetypes.DisposeTemplates();
            await loader.LoadBattleObstacleArchetypes();
            Debug.Log($"Reloaded Obstacle Archetypes!");
            
            Debug.Log($"Reloading Battle Difficulties...");
            BattleDifficulties.DisposeTemplates();
            await loader.LoadBattleDifficulties();
            Debug.Log($"Reloaded Battle Difficulties!");
            
            Debug.Log($"Reloading Spell Data...");
            Spells.DisposeTemplates();
            await loader.LoadSpellOptions();
            await Spells.RefreshAllTemplates();
            Debug.Log($"Reloaded Spell Data!");
            
            Debug.Log($"Reloading Magic Progression Config...");
            MagicProgressionConfig.DisposeConfig();
            await loader.LoadMagicProgressionConfig();
            Debug.Log($"Reloaded Magic Progression Config!");
            
            Debug.Log($"Reloading Weapon Data...");
            Weapons.DisposeTemplates();
            await loader.LoadWeaponOptions();
            await Weapons.RefreshAllTemplates();
            Debug.Log($"Reloaded Weapon Data!");
            
            Debug.Log($"Reloading Armor Data...");
            Armors.DisposeTemplates();
            await loader.LoadArmorOptions();
            await Armors.RefreshAllTemplates();
            Debug.Log($"Reloaded Armor Data!");
            
            //Refresh all triggers
            TriggerManager.RefreshActiveTriggers();
            
            Debug.Log($"Finished Reloading Data!!!");

            // Raised only after every reload step and the trigger refresh above have finished, the
            // same event Load raises at startup.
            OnLoad?.Invoke();
        }
    }
}
