/*
 * Brush foliage feature that slows movement a great deal, with walk cost +7.5 and pathing weight
 * +25. It can yield timber and herbs.
 */
namespace Archmage
{
    class FeatureBrush : Feature
    {
        public FeatureBrush() : base()
        {
            name = "Brush";
            type = EnvironmentFeatures.Foliage;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
            walkCostModifier = 7.5f;
            pathingWeightModifier = 25f;
        }

        public override void FinalSetup()
        {
            base.FinalSetup();

            PlantTimber timber = new PlantTimber();
            PlantHerb herb = new PlantHerb();
            validResourcesDict.Add(timber.name, timber);
            validResourcesDict.Add(herb.name, herb);
        }
    }
}
