/*
 * Ash-covered terrain feature that takes its display name from the enum value and draws on the
 * layer above terrain features. It adds no modifiers and no resources.
 */
using Defiance;

namespace Archmage
{
    class FeatureAshCovered : Feature
    {
        public FeatureAshCovered() : base()
        {
            name = EnvironmentFeatures.AshCovered.ToSpacedString();
            type = EnvironmentFeatures.AshCovered;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();
		}
    }
}
