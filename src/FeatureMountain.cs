/*
 * Mountain feature with the largest height gain, 5, and heavy movement penalties. It lists Stone
 * as a raw material and offers metal, copper and silver veins. White diamond is its only gem, and
 * its gem threshold of 6 is just above the base value of 5.
 */
using Defiance;

namespace Archmage
{
    class FeatureMountain : Feature
    {
        public FeatureMountain() : base()
        {
            name = EnvironmentFeatures.Mountain.ToSpacedString();
            type = EnvironmentFeatures.Mountain;
            sortingLayer = HexMapLayer.TerrainFeatures;
            walkCostModifier = 7.5f;
            pathingWeightModifier = 25f;
            heightModifier = 5;
            gemChance = 6f;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();
			validRawMaterials.Add(new Stone());
			MetalVein metalVein = new MetalVein();
			CopperVein copperVein = new CopperVein();
			SilverVein silverVein = new SilverVein();
			validResourcesDict.Add(metalVein.name, metalVein);
			validResourcesDict.Add(copperVein.name, copperVein);
			validResourcesDict.Add(silverVein.name, silverVein);

			validGems.Add(Gems.WhiteDiamond);
		}
    }
}
