/*
 * Swamp feature that shares the Forest type but carries marsh-like modifiers: moisture +5 and
 * temperature -2. It offers the same four plant resources as the bog base feature, without the dye
 * source, and it does not override the fish behaviour.
 */
namespace Archmage
{
    class FeatureSwamp : Feature
    {
        public FeatureSwamp() : base()
        {
            name = "Swamp";
            type = EnvironmentFeatures.Forest;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
            moistureModifier = 5f;
			temperatureModifier = -2f;
			walkCostModifier = 1f;
			pathingWeightModifier = 2f;
        }
        public override void FinalSetup()
        {
            PlantGarlic garlic = new PlantGarlic();
            PlantGinger ginger = new PlantGinger();
            PlantLemongrass lemongrass = new PlantLemongrass();
            PlantCocoa cocoa = new PlantCocoa();

            validResourcesDict.Add(garlic.name, garlic);
            validResourcesDict.Add(ginger.name, ginger);
            validResourcesDict.Add(lemongrass.name, lemongrass);
            validResourcesDict.Add(cocoa.name, cocoa);
        }
    }
}
