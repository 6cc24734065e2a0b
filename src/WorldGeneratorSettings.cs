/*
 * Holds the choices for generating a new world, runs generation and saving, and converts itself to
 * and from save rows. GenerateAndSaveWorld builds a file name from the world name, seed and
 * current Unix seconds, and refuses if that save already exists. Otherwise GenerateWorld replaces
 * the global Game instance with a fresh game and world, and SaveWorld writes it out. CreateDataRow
 * stores plain fields directly and nested settings objects as row ids. Extract rebuilds only the
 * plain fields; FillReference then resolves the ids back into objects, so a load needs both calls
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;


namespace Archmage
{
    [Serializable]
    public class WorldGeneratorSettings : ISaveable
    {
        /// <summary>
        /// Seeds longer than this are cut down by the Seed setter.
        /// </summary>
        private const int SEED_MAX_LENGTH = 12;
        [SerializeField] private string seed;

        public string Seed
        {
            get => seed;
            // A 15-character value keeps its first 12 characters; shorter values pass through
            // unchanged.
            set => seed = value.Length <= SEED_MAX_LENGTH ? value : value.Substring(0, SEED_MAX_LENGTH);
        }

        public string worldName = "Earth";

        /// <summary>
        /// Default presets; on load FillReference replaces these with the saved objects.
        /// </summary>
        public HexMapGeneratorSettings hexMapGeneratorSettings = new HexMapGeneratorSettings(WorldSizePreset.Normal, MapGenerationStrategy.Continents, null);

        public StartingWorldDateSettings startingYearSettings = new StartingWorldDateSettings(StartingWorldDatePreset.Late);
        public NobleHouseSettings nobleHouseSettings;
        public ResourceSettings resourceSettings = new ResourceSettings(ResourceAmountPreset.Normal);
        public TemperatureSettings temperatureSettings = new TemperatureSettings(TemperatureAdjustmentPreset.Temperate);

        /// <summary>
        /// The default monster population per race, with humans set to none.
        /// </summary>
        public List<MonsterRaceSettings> monsterRaceSettings = new List<MonsterRaceSettings>()
        {
            new MonsterRaceSettings(RaceType.Human, MonsterRacePopulationPreset.None),
            new MonsterRaceSettings(RaceType.Crocodon, MonsterRacePopulationPreset.Many),
            new MonsterRaceSettings(RaceType.Goblin, MonsterRacePopulationPreset.Lots),
            new MonsterRaceSettings(RaceType.Skeleton, MonsterRacePopulationPreset.Many),
            new MonsterRaceSettings(RaceType.Spider, MonsterRacePopulationPreset.Many),
            new MonsterRaceSettings(RaceType.Wolf, MonsterRacePopulationPreset.Many),
        };
        

        public SpellSettings spellSettings;
        public List<string> loreEvents = new List<string>();
        public List<string> religions = new List<string>();
        public KingdomSettings kingdomSettings = KingdomSettings.Normal;
        public float chaosLevel = 50f;
        public WorldEvent catastrophicStart;

        public bool isGeneratingHistory = true;


        /// <summary>
        /// Every construction picks a random name and seed, including the one Extract creates,
        /// whose initializer then overwrites them.
        /// </summary>
        public WorldGeneratorSettings()
        {
            spellSettings = new SpellSettings();
            nobleHouseSettings = new NobleHouseSettings();
            GenerateRandomName();
            GenerateRandomSeed();
        }

        public void GenerateRandomName()
        {
            // Replaces the "Earth" field default with one of the fixed names.
            var name = utility.Choose("Alunin", "Valador", "Stalastor", "Fundara", "Mendenhard", "Arelun", "Teor", "Rendarahard", "Hessastal", "Orastor", "Darinfund", "Eltanafed");
            worldName = name;
        }

        public void GenerateRandomSeed()
        {
            //seed is now everything.
            string seed = DateTime.Now.GetHashCode().ToString();
            Seed = seed;
        }

        public async Task GenerateAndSaveWorld()
        {
            var unixTimestamp = (DateTimeOffset.UtcNow).ToUnixTimeSeconds();
            // With world name Teor and seed 12345, the name is "Teor_Seed12345_Timestamp" followed
            // by the current Unix seconds.
            string fileName = $"{worldName}_Seed{Seed}_Timestamp{unixTimestamp}";



            // Because the timestamp counts whole seconds, two attempts with the same name and seed
            // in the same second collide; the notice asks the user to rename or wait.
            if (SaveSystem.DoesSaveExist(fileName))
            {
                //we want to generate a new world file name if the exact one exists already.
                DLogger.Error(481, $"World file name {fileName} already existed on attempting to generate a world.",
                    ProcessTag.EXCEPTION, ProcessTag.WORLD_GENERATION);

                // anti-spamming measure
                WindowNotificationPanel.AddNotice("A world with that name, seed, and timestamp already exists. Please change your world name for now, or wait for a few seconds before reattempting.", true);
                return;
            }
            
            // Generates without the summary popup, which is instead shown after saving finishes.
            Game game = await GenerateWorld(false).DLogMultithreadedExceptions();
            ApplicationMaster.Instance.WorldGenScreen.SetProgressBar("Saving Generated World", 0.1f);

            // Once the save completes, the summary popup opens first and then the world-files
            // broadcast is sent, in the order they are added.
            GameSaver.OnAfterSaving += () =>
            {
                ApplicationMaster.Instance.WorldGenScreen.PopupSummaryDetails().DLogMultithreadedExceptions();
            };

            GameSaver.OnAfterSaving += () =>
            {
                Messenger.Broadcast(Events.OnWorldFilesUpdated);
            };

            // Saves under the persistent data path's worlds folder, with the generated file name
            // passed as the folder name.
            await SaveWorld(game, Application.persistentDataPath + "/" + Files.Worlds, fileName);
        }


        /// <param name="popupSummaryScreen"> should only really be seen as "true" when we creating a world at the start of the game.</param>
        public async Task<Game> GenerateWorld(bool popupSummaryScreen)
        {
            // Old data and caches are cleared before the new game becomes global, so generation
            // does not mix with the previous game.
            Game.ClearOldDataAndCaches();
            
            WorldGenerator worldGenerator = new WorldGenerator(this);

            var game = new Game();
            // The new game is made global before Init and generation, so code reached through
            // Game.Instance during generation sees this game.
            Game.SetGameInstance(game);
            game.Init();
            game.world = new World();
            await worldGenerator.GenerateFull(game.world, popupSummaryScreen).DLogMultithreadedExceptions();
            return game;
        }

        public async Task SaveWorld(Game game, string basePath, string folderName = "Archmage")
        {
            // A fresh queue collects any load actions queued during the save; awaiting
            // TryRunLoadActions makes this task end only after they run.
            var emptyQueue = new LoadActionQueue();

            GameSaver.Save(emptyQueue, game, basePath, folderName);
            await emptyQueue.TryRunLoadActions();
        }


        /// <summary>
        /// Serialized form of the settings, where nested settings objects are held as row ids.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public ulong hexMapGeneratorSettings;
            public ulong startingYearSettings;
            public ulong resourceSettings;
            public ulong temperatureSettings;
            public ulong nobleHouseSettings;
            public string seed;
            public List<ulong> stories = new List<ulong>();
            public List<ulong> monsterRaceSettings = new List<ulong>();
            public SpellSettings spellSettings;
            /// <summary>
            /// These DefaultValue attributes match the field initializers of both this row and the
            /// settings class.
            /// </summary>
            [DefaultValue(WorldEvent.None)]
            public WorldEvent catastrophicStart;
            
            [DefaultValue("Earth")]
            public string worldName = "Earth";

            public List<string> loreEvents = new List<string>();
            public List<string> religions = new List<string>();
            [DefaultValue(KingdomSettings.Normal)]
            public KingdomSettings kingdomSettings = KingdomSettings.Normal;
            [DefaultValue(50f)]
            public float chaosLevel = 50f;

            public bool isGeneratingHistory = true;

            public DataRow()
            {
                // Each new row takes the next id from GameSaveSystem and records its own type
                // name.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(WorldGeneratorSettings.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Only plain fields are copied here; nested settings and the race list keep
                // constructor defaults until FillReference runs.
                return new WorldGeneratorSettings()
                {
                    seed = this.seed,
                    worldName = this.worldName,
                    spellSettings = this.spellSettings,
                    catastrophicStart = this.catastrophicStart,
                    loreEvents = this.loreEvents,
                    religions = this.religions,
                    kingdomSettings = this.kingdomSettings,
                    chaosLevel = this.chaosLevel,
                };
            }
            

        }

        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass returns its existing id, so repeated references
            // are saved once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var data = new WorldGeneratorSettings.DataRow();
            // The row is handed to SaveRow before any nested settings rows are created.
            GameSaveSystem.SaveRow(data, this);

            // The plain fields are copied and the referenced settings objects are saved as row ids.
            data.hexMapGeneratorSettings = this.hexMapGeneratorSettings.CreateDataRow();
            data.startingYearSettings = this.startingYearSettings.CreateDataRow();
            data.resourceSettings = this.resourceSettings.CreateDataRow();
            data.temperatureSettings = this.temperatureSettings.CreateDataRow();
            data.nobleHouseSettings = this.nobleHouseSettings.CreateDataRow();
            foreach (var raceSettings in this.monsterRaceSettings)
                data.monsterRaceSettings.Add(raceSettings.CreateDataRow());
            data.seed = this.seed;
            data.worldName = this.worldName;
            // Spell settings are stored inline as an object, not as a row id.
            data.spellSettings = this.spellSettings;
            data.catastrophicStart = this.catastrophicStart;
            data.loreEvents = this.loreEvents;
            data.religions = this.religions;
            data.kingdomSettings = this.kingdomSettings;
            data.chaosLevel = this.chaosLevel;

            // The caller stores this id to reference the row.
            return data.id;
        }
        
        public virtual void FillReference(BaseDataRow row)
        {
            var data = row as WorldGeneratorSettings.DataRow;
            // Clearing first drops the constructor's default races, so loaded entries are not
            // added next to them.
            monsterRaceSettings.Clear();
            monsterRaceSettings.ToReferencedObject(data.monsterRaceSettings);
            // Each cast with as yields null if the id resolves to an object of another type.
            hexMapGeneratorSettings = GameSaveSystem.GetById(data.hexMapGeneratorSettings) as HexMapGeneratorSettings;
            startingYearSettings = GameSaveSystem.GetById(data.startingYearSettings) as StartingWorldDateSettings;
            resourceSettings = GameSaveSystem.GetById(data.resourceSettings) as ResourceSettings;
            temperatureSettings = GameSaveSystem.GetById(data.temperatureSettings) as TemperatureSettings;
            nobleHouseSettings = GameSaveSystem.GetById(data.nobleHouseSettings) as NobleHouseSettings;
        }

    }

    /// <summary>
    /// This is the scriptable object definition. In order to serialize the contained class, however, we need to make it inherit ISaveable.
    /// </summary>
    public class WorldGeneratorUnityEditable : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Please only serialize specialized settings attached to each world.
        /// </summary>
        public WorldGeneratorSettings worldGeneratorSettings;
    }

}
