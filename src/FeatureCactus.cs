/*
 * Cactus feature drawn above terrain features. It raises moisture slightly, adds a small movement
 * penalty, and offers the same two agave resources as the desert base feature.
 */
namespace Archmage
{
    class FeatureCactus : Feature
    {
        public FeatureCactus() : base()
        {
            name = "Cactus";
            type = EnvironmentFeatures.Cactus;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
            moistureModifier = 1f;
			walkCostModifier = 0.5f;
			pathingWeightModifier = 2f;
        }
        public override void FinalSetup()
        {
            PlantAgaveYellow yellowAgave = new PlantAgaveYellow();
            PlantAgavePurple purpleAgave = new PlantAgavePurple();
            validResourcesDict.Add(yellowAgave.name, yellowAgave);
            validResourcesDict.Add(purpleAgave.name, purpleAgave);
        }
    }
}
