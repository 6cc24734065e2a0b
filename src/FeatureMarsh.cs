/*
 * Marsh foliage feature that adds moisture 5 and lowers temperature by 2. It has no resources of
 * its own and only aquamarine as a possible gem.
 */
namespace Archmage
{
    class FeatureMarsh : Feature
    {
        public FeatureMarsh() : base()
        {
            name = "Marsh";
            type = EnvironmentFeatures.Foliage;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
            moistureModifier = 5f;
            temperatureModifier = -2f;
            walkCostModifier = 1f;
            pathingWeightModifier = 1f;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();

            validGems.Add(Gems.Aquamarine);
        }
    }
}
