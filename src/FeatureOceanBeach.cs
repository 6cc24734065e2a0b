/*
 * Ocean beach foliage feature with no walk cost, a pathing weight of 25 and a height gain of 1. It
 * has no resources and no gems.
 */
namespace Archmage
{
    class FeatureOceanBeach : Feature
    {
        public FeatureOceanBeach() : base()
        {
            name = "Ocean Beach";
            type = EnvironmentFeatures.Foliage;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
            walkCostModifier = 0f;
			pathingWeightModifier = 25f;
            heightModifier = 1;
        }

        public override void FinalSetup()
        {
            base.FinalSetup();
        }
    }
}
