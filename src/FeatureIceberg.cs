/*
 * Iceberg feature that lowers temperature by 5, raises height by 1 and adds movement costs. It
 * offers no resources and no gems.
 */
namespace Archmage
{
    class FeatureIceberg : Feature
    {
        public FeatureIceberg() : base()
        {
            name = "Ice Berg";
            type = EnvironmentFeatures.IceBerg;
            sortingLayer = HexMapLayer.TerrainFeatures;
            temperatureModifier = -5f;
            walkCostModifier = 2.5f;
            pathingWeightModifier = 10f;
            heightModifier = 1;
        }
        public override void FinalSetup()
        {
            base.FinalSetup();
        }
    }
}
