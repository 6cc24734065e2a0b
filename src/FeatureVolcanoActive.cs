/*
 * Active volcano feature that raises temperature by 20 and height by 5 and has heavy movement
 * penalties. It offers no resources and no gems.
 */
using Defiance;

namespace Archmage
{
    class FeatureVolcanoActive : Feature
    {
		public FeatureVolcanoActive() : base()
		{
            name = EnvironmentFeatures.VolcanoActive.ToSpacedString();
            type = EnvironmentFeatures.VolcanoActive;
            sortingLayer = HexMapLayer.TerrainFeatures;
            temperatureModifier = 20f;
			walkCostModifier = 7.5f;
			pathingWeightModifier = 25f;
            heightModifier = 5;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();
		}
    }
}
