using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// Weighted terrain and decoration choices for a base environment.
    /// </summary>
    public class Environment
    {
        public BaseEnvironments baseEnvironment;
        public List<FeatureWeighting> terrainFeatures;
        public List<FeatureWeighting> decorationFeatures;
        //What terrain features are available
        public List<EnvironmentFeatures> availableFeatures = new List<EnvironmentFeatures>();
        //The chances that each terrain will be generated
        public List<int> terrainWeight = new List<int>();
        //What kind of decorations are allowed
        public List<EnvironmentFeatures> availableDecorations = new List<EnvironmentFeatures>();
        //How often those decorations are randomly generated
        public List<int> decorationWeight = new List<int>();

        /// <summary>
        /// No weight lists are built here; GenerateWeightLists must be called once the feature
        /// lists are filled.
        /// </summary>
        public Environment()
        {
            this.baseEnvironment = BaseEnvironments.Desert;
            terrainFeatures = new List<FeatureWeighting>();
            decorationFeatures = new List<FeatureWeighting>();
            
        }

        public Environment(BaseEnvironments baseEnvironments, List<FeatureWeighting> terrainFeatures, List<FeatureWeighting> decorationFeatures)
        {
            this.baseEnvironment = baseEnvironments;
            this.terrainFeatures = terrainFeatures;
            this.decorationFeatures = decorationFeatures;
            GenerateWeightLists();
        }

        //Takes the information that is displayable in the graphical interface and generates the background lists used for randomly selecting from available features
        public void GenerateWeightLists()
        {
            foreach (FeatureWeighting feature in terrainFeatures)
            {
                availableFeatures.Add(feature.feature);
                terrainWeight.Add(feature.selectionWeight);
            }

            foreach (FeatureWeighting feature in decorationFeatures)
            {
                availableDecorations.Add(feature.feature);
                decorationWeight.Add(feature.selectionWeight);
            }
        }
    }
}
