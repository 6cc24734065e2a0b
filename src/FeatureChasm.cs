/*
 * Chasm feature with heavy movement penalties. It yields stone and metal and can roll three
 * diamond and opal gem types. It declares itself incompatible with bodies of water, hills,
 * mountains and both volcano kinds.
 */
using Defiance;

namespace Archmage
{
    class FeatureChasm : Feature
    {
        public FeatureChasm() : base()
        {
            name = EnvironmentFeatures.Chasm.ToSpacedString();
            type = EnvironmentFeatures.Chasm;
            sortingLayer = HexMapLayer.TerrainFeatures;
            walkCostModifier = 7.5f;
            pathingWeightModifier = 25f;
        }

		public override void FinalSetup()
		{
            base.FinalSetup();
            StoneSlab stoneSlab = new StoneSlab();
            MetalVein metalVein = new MetalVein();

            validResourcesDict.Add(stoneSlab.name, stoneSlab);
            validResourcesDict.Add(metalVein.name, metalVein);

            // AddIfDistinct is used so that a gem already in the list is not added a second time.
            validGems.AddIfDistinct(Gems.PinkDiamond);
            validGems.AddIfDistinct(Gems.RedDiamond);
            validGems.AddIfDistinct(Gems.FireOpal);

            // These lists only record the exclusions. Any check against them happens in the code
            // that places features.
            invalidBaseEnvironmentTypes.Add(BaseEnvironments.BodyOfWater);
            invalidEnvironmentFeatures.Add(EnvironmentFeatures.Hill);
            invalidEnvironmentFeatures.Add(EnvironmentFeatures.Mountain);
            invalidEnvironmentFeatures.Add(EnvironmentFeatures.VolcanoActive);
            invalidEnvironmentFeatures.Add(EnvironmentFeatures.VolcanoDormant);
        }
    }
}
