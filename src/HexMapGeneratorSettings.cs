using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// This was previously every value set directly in <see cref="HexMapGenerator"/>, but were extrapolated
    /// into a seperate class to allow easier handling of various generation settings, and modabillity.
    /// </summary>
    [Serializable]
    public class HexMapGeneratorSettings : Defiance.SaveSystem.ISaveable
    {
        /// <summary>
        /// Due to our generation, we don't want to show certain <see cref="BaseEnvironments"/>.
        /// </summary>
        public List<BaseEnvironments> excludeBaseEnvironments = new List<BaseEnvironments>();

        /// <summary>
        /// The generation strategy to use in the beginning formation of the hexmap
        /// </summary>
        /// <remarks>
        /// Not currently used.
        /// </remarks>
        public MapGenerationStrategy generationStrategy;

        /// <summary>
        /// The width range the generator will randomly roll between.
        /// </summary>
        public Range widthRange = new Range(50f, 50f);

        /// <summary>
        /// The height range the generator will randomly roll between.
        /// </summary>
        public Range heightRange = new Range(50f, 50f);

        /// <summary>
        /// Each preset maps to a (width, height) pair of ranges; Custom has no entry, so
        /// SetWidthHeightFromPreset ignores it.
        /// </summary>
        [Defiance.SaveSystem.Design]
        private Dictionary<WorldSizePreset, Tuple<Range, Range>> presetWorldSizes = new Dictionary<WorldSizePreset, Tuple<Range, Range>>()
        {
            { WorldSizePreset.Small,  new Tuple<Range, Range>(new Range(50f, 50f), new Range(50f, 50f)) },
            { WorldSizePreset.Normal, new Tuple<Range, Range>(new Range(100f, 100f), new Range(100f, 100f)) },
            { WorldSizePreset.Large,  new Tuple<Range, Range>(new Range(200f, 200f), new Range(200f, 200f)) }
        };

        /// <summary>
        /// The initial chasm branching chance.
        /// </summary>
        [Defiance.SaveSystem.Design]
        public int initialChasmBranchingChance = 100;

        /// <summary>
        /// The chasm branching chance reduction per branch created.
        /// </summary>
        [Defiance.SaveSystem.Design]
        public int chasmBranchingChanceReductionPerBranch = 25;

        public WorldSizePreset CurrentWorldSizePreset { get; private set; }

        public System.Random random;

        public WorldGenScreen worldGenScreen;

        /// <summary>
        /// Final width roll determined after the Height Map was generated.
        /// </summary>
        public int width = 100;

        /// <summary>
        /// Final height roll determined after the Height Map was generated.
        /// </summary>
        public int height = 100;

        /// <summary>
        /// The attribute comes before the doc comment, so the summary does not attach to the field.
        /// </summary>
        [UnityEngine.SerializeReference]
        /// <summary>
        /// Which height map generator to use when creating the height map.
        /// </summary>
        public HeightMapGenerator heightMapGenerator;

        [UnityEngine.SerializeReference]
        /// <summary>
        /// Which environment generator to use when creating the height map.
        /// </summary>
        public EnvironmentGenerator environmentGenerator;

        /// <summary>
        /// Names that locations will use, as a pool from which to roll from.
        /// </summary>
        public List<string> locationNames = new List<string>();

        /// <summary>
        /// Used for the loading system.
        /// </summary>
        [Defiance.SaveSystem.ForSerializationOnly]
        private HexMapGeneratorSettings() { }

        public HexMapGeneratorSettings(WorldSizePreset worldSize,
                                       MapGenerationStrategy strategy,
                                       List<BaseEnvironments> excludeBaseEnvironments = null)
        {
            SetWidthHeightFromPreset(worldSize);
            generationStrategy = strategy;
            if (excludeBaseEnvironments != null)
            {
                this.excludeBaseEnvironments = new List<BaseEnvironments>(excludeBaseEnvironments);
            }
            heightMapGenerator = new SingleIslandHeightMapGenerator(this);
            environmentGenerator = new TemperateEnvironmentGenerator(this);
            UpdateHexMapSettings();
        }

        public void SetWidthHeightFromPreset(WorldSizePreset worldSizePreset)
        {
            // An unknown preset, including Custom, leaves both the current ranges and the preset
            // unchanged.
            if (!presetWorldSizes.ContainsKey(worldSizePreset))
            {
                return;
            }
            CurrentWorldSizePreset = worldSizePreset;
            widthRange = presetWorldSizes[worldSizePreset].Item1;
            heightRange = presetWorldSizes[worldSizePreset].Item2;
        }

        /// <summary>
        /// Sets the width and height directly.
        /// </summary>
        /// <remarks>
        /// WorldSizePreset will be set to Custom.
        /// </remarks>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetWidthHeightDirectly(Range width,
                                           Range height)
        {
            CurrentWorldSizePreset = WorldSizePreset.Custom;
            widthRange = width;
            heightRange = height;
        }

        /// <summary>
        /// Missing ranges are restored from the current preset before width and height are rolled
        /// from them.
        /// </summary>
        public void UpdateHexMapSettings()
        {
            if (widthRange == null || heightRange == null)
            {
                SetWidthHeightFromPreset(CurrentWorldSizePreset);
            }

            width = widthRange.GetRandomInt(random);
            height = heightRange.GetRandomInt(random);
        }

        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass reuses its existing row id, which keeps shared
            // references and cycles from being written twice.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var dataRow = new DataRow();
            // The row is registered before its fields are filled.
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.excludeBaseEnvironments = excludeBaseEnvironments;
            dataRow.generationStrategy = generationStrategy;
            dataRow.initialChasmBranchingChance = initialChasmBranchingChance;
            dataRow.chasmBranchingChanceReductionPerBranch = chasmBranchingChanceReductionPerBranch;

            dataRow.widthRange = widthRange;
            dataRow.heightRange = heightRange;
            dataRow.heightMapGenerator = heightMapGenerator;
            dataRow.environmentGenerator = environmentGenerator;

            return dataRow.id;
        }

        /// <summary>
        /// <see cref="HexMapGeneratorSettings.widthRange"/> and <see cref="HexMapGeneratorSettings.heightRange"/> are stored and used in the generation step.
        /// </summary>
        public class DataRow : Defiance.SaveSystem.BaseDataRow
        {
            public List<BaseEnvironments> excludeBaseEnvironments = new List<BaseEnvironments>();
            public MapGenerationStrategy generationStrategy;

            /// <summary>
            /// This field is never written in CreateDataRow nor read in Extract, so a loaded
            /// settings object keeps the default preset.
            /// </summary>
            public WorldSizePreset CurrentWorldSizePreset;

            public int initialChasmBranchingChance;
            public int chasmBranchingChanceReductionPerBranch;
            public Range widthRange;
            public Range heightRange;
            public HeightMapGenerator heightMapGenerator;
            public EnvironmentGenerator environmentGenerator;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var hexMapGenSettings = new HexMapGeneratorSettings();
                hexMapGenSettings.excludeBaseEnvironments = this.excludeBaseEnvironments;
                hexMapGenSettings.generationStrategy = this.generationStrategy;


                hexMapGenSettings.initialChasmBranchingChance = this.initialChasmBranchingChance;
                hexMapGenSettings.chasmBranchingChanceReductionPerBranch = this.chasmBranchingChanceReductionPerBranch;
                hexMapGenSettings.widthRange = this.widthRange;
                hexMapGenSettings.heightRange = this.heightRange;
                hexMapGenSettings.heightMapGenerator = this.heightMapGenerator;
                hexMapGenSettings.environmentGenerator = this.environmentGenerator;
                return hexMapGenSettings;
            }
        }
    }
}
